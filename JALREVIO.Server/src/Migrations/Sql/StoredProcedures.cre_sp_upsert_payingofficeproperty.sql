-- Inserts or updates one entry of the paying office property catalogue. An entry is identified by
-- Version and No; its area is given by the area No within the same version. Type and RemarkType
-- hold the enum names (e.g. 'Fixed', 'None').
CREATE PROCEDURE dbo.sp_upsert_payingofficeproperty
    @Version     nvarchar(10),
    @No          nvarchar(50),
    @Type        nvarchar(20),
    @Tab         int,
    @Sort        int,
    @Indent      int,
    @Description nvarchar(max),
    @ChoiceGroup nvarchar(50) = NULL,
    @Parents     nvarchar(max) = NULL,
    @AreaNo      nvarchar(50) = NULL,
    @RemarkType  nvarchar(20) = 'None',
    @RemarkHint  nvarchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON;

    DECLARE @AreaId int = (SELECT Id FROM Areas WHERE Version = @Version AND No = @AreaNo);

    UPDATE PayingOfficePropertyCatalog
    SET    Type        = @Type,
           Tab         = @Tab,
           Sort        = @Sort,
           Indent      = @Indent,
           Description = @Description,
           ChoiceGroup = @ChoiceGroup,
           Parents     = @Parents,
           AreaId      = @AreaId,
           RemarkType  = @RemarkType,
           RemarkHint  = @RemarkHint
    WHERE  Version = @Version
    AND    No      = @No;

    IF @@ROWCOUNT = 0
        INSERT INTO PayingOfficePropertyCatalog (Version, No, Type, Tab, Sort, Indent, Description, ChoiceGroup, Parents, AreaId, RemarkType, RemarkHint)
        VALUES (@Version, @No, @Type, @Tab, @Sort, @Indent, @Description, @ChoiceGroup, @Parents, @AreaId, @RemarkType, @RemarkHint);
END
