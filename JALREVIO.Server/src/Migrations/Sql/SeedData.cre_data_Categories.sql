-- Categories of catalogue version 01.03. Type: 0 = facility (Einrichtung), 1 = function
-- (Funktion), 2 = fireprotection (Brandschutz). A category with an area pulls that area into the
-- buildings or the organisation that have the category; areas without a category are always
-- included.
EXEC dbo.sp_upsert_category @Version = N'01.03', @No = N'E01', @Description = N'Büro',                     @Type = 0, @ForLocations = 1, @ForCompanies = 0, @Sort = 10, @AreaNo = N'12';
EXEC dbo.sp_upsert_category @Version = N'01.03', @No = N'E02', @Description = N'Lager',                    @Type = 0, @ForLocations = 1, @ForCompanies = 0, @Sort = 20, @AreaNo = N'13';
EXEC dbo.sp_upsert_category @Version = N'01.03', @No = N'F01', @Description = N'Verwaltung',               @Type = 1, @ForLocations = 1, @ForCompanies = 0, @Sort = 30;
EXEC dbo.sp_upsert_category @Version = N'01.03', @No = N'F02', @Description = N'Publikumsverkehr',         @Type = 1, @ForLocations = 1, @ForCompanies = 0, @Sort = 40;
EXEC dbo.sp_upsert_category @Version = N'01.03', @No = N'B01', @Description = N'Brandmeldeanlage',         @Type = 2, @ForLocations = 1, @ForCompanies = 0, @Sort = 50, @AreaNo = N'11';
EXEC dbo.sp_upsert_category @Version = N'01.03', @No = N'B02', @Description = N'Feuerlöscher',             @Type = 2, @ForLocations = 1, @ForCompanies = 0, @Sort = 60, @ParentNo = N'B01';
EXEC dbo.sp_upsert_category @Version = N'01.03', @No = N'O01', @Description = N'Psychische Belastung beurteilt', @Type = 1, @ForLocations = 0, @ForCompanies = 1, @Sort = 70, @AreaNo = N'03';
