-- Inserts or updates one catalogue question. A question is identified by Version and No; the
-- sub-area is given by the No of its area within the same version.
CREATE PROCEDURE dbo.sp_upsert_question
    @Version             nvarchar(10),
    @No                  nvarchar(50),
    @Mainarea            nvarchar(250),
    @Text                nvarchar(2000),
    @Description         nvarchar(2000) = NULL,
    @Hint                nvarchar(2000) = NULL,
    @Hazard              nvarchar(2000) = NULL,
    @Action              nvarchar(2000) = NULL,
    @Legal               nvarchar(2000) = NULL,
    @Legal2              nvarchar(2000) = NULL,
    @Omissible           bit = 0,
    @MentalHealthRelated bit = 0,
    @SubAreaNo           nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON;

    DECLARE @SubAreaId int = (SELECT Id FROM Areas WHERE Version = @Version AND No = @SubAreaNo);

    UPDATE Questions
    SET    Mainarea            = @Mainarea,
           Text                = @Text,
           Description         = @Description,
           Hint                = @Hint,
           Hazard              = @Hazard,
           Action              = @Action,
           Legal               = @Legal,
           Legal2              = @Legal2,
           Omissible           = @Omissible,
           MentalHealthRelated = @MentalHealthRelated,
           SubAreaId           = @SubAreaId
    WHERE  Version = @Version
    AND    No      = @No;

    IF @@ROWCOUNT = 0
        INSERT INTO Questions (Version, No, Mainarea, Text, Description, Hint, Hazard, Action, Legal, Legal2, Omissible, MentalHealthRelated, SubAreaId)
        VALUES (@Version, @No, @Mainarea, @Text, @Description, @Hint, @Hazard, @Action, @Legal, @Legal2, @Omissible, @MentalHealthRelated, @SubAreaId);
END
