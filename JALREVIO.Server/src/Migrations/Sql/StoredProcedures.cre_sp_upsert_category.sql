-- Inserts or updates one catalogue category. A category is identified by Version and No; the
-- parent category and the area it pulls in are given by their No within the same version.
CREATE PROCEDURE dbo.sp_upsert_category
    @Version      nvarchar(10),
    @No           nvarchar(50),
    @Description  nvarchar(250),
    @Type         int,
    @ForLocations bit,
    @ForCompanies bit,
    @Sort         int,
    @ParentNo     nvarchar(50) = NULL,
    @AreaNo       nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON;

    DECLARE @ParentCategoryId int = (SELECT Id FROM Categories WHERE Version = @Version AND No = @ParentNo);
    DECLARE @AreaId int = (SELECT Id FROM Areas WHERE Version = @Version AND No = @AreaNo);

    UPDATE Categories
    SET    Description      = @Description,
           Type             = @Type,
           ForLocations     = @ForLocations,
           ForCompanies     = @ForCompanies,
           Sort             = @Sort,
           ParentCategoryId = @ParentCategoryId,
           AreaId           = @AreaId
    WHERE  Version = @Version
    AND    No      = @No;

    IF @@ROWCOUNT = 0
        INSERT INTO Categories (Version, No, Description, Type, ForLocations, ForCompanies, Sort, ParentCategoryId, AreaId)
        VALUES (@Version, @No, @Description, @Type, @ForLocations, @ForCompanies, @Sort, @ParentCategoryId, @AreaId);
END
