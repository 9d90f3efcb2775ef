-- Inserts or updates one catalogue area. An area is identified by Version and No.
CREATE PROCEDURE dbo.sp_upsert_area
    @Version     nvarchar(10),
    @No          nvarchar(50),
    @Description nvarchar(250),
    @Scope       int,
    @Sort        int,
    @IsSubArea   bit = 0,
    @SubAreaNo   nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON;

    UPDATE Areas
    SET    Description = @Description,
           Scope       = @Scope,
           Sort        = @Sort,
           IsSubArea   = @IsSubArea,
           SubAreaNo   = @SubAreaNo
    WHERE  Version = @Version
    AND    No      = @No;

    IF @@ROWCOUNT = 0
        INSERT INTO Areas (Version, No, Description, Scope, Sort, IsSubArea, SubAreaNo)
        VALUES (@Version, @No, @Description, @Scope, @Sort, @IsSubArea, @SubAreaNo);
END
