-- Areas of catalogue version 01.03. Scope is the id of the AreaScopes row:
-- 1 = payingoffice (Geschäftsstelle), 2 = building (Gebäude), 3 = organisation (Organisation).
-- Area No '32' is the cash centre area (see LocationsController, PayingOfficeController).
EXEC dbo.sp_upsert_area @Version = N'01.03', @No = N'01',   @Description = N'Organisation des Arbeitsschutzes', @Scope = 3, @Sort = 10;
EXEC dbo.sp_upsert_area @Version = N'01.03', @No = N'02',   @Description = N'Unterweisung und Qualifikation',   @Scope = 3, @Sort = 20;
EXEC dbo.sp_upsert_area @Version = N'01.03', @No = N'03',   @Description = N'Psychische Belastung',             @Scope = 3, @Sort = 30;
EXEC dbo.sp_upsert_area @Version = N'01.03', @No = N'10',   @Description = N'Gebäude und Verkehrswege',         @Scope = 2, @Sort = 100;
EXEC dbo.sp_upsert_area @Version = N'01.03', @No = N'11',   @Description = N'Brandschutz',                      @Scope = 2, @Sort = 110;
EXEC dbo.sp_upsert_area @Version = N'01.03', @No = N'12',   @Description = N'Büroräume',                        @Scope = 2, @Sort = 120;
EXEC dbo.sp_upsert_area @Version = N'01.03', @No = N'12.1', @Description = N'Bildschirmarbeitsplätze',          @Scope = 2, @Sort = 121, @IsSubArea = 1, @SubAreaNo = N'TK 12.1';
EXEC dbo.sp_upsert_area @Version = N'01.03', @No = N'13',   @Description = N'Lager',                            @Scope = 2, @Sort = 130;
EXEC dbo.sp_upsert_area @Version = N'01.03', @No = N'30',   @Description = N'Geschäftsstelle allgemein',             @Scope = 1, @Sort = 300;
EXEC dbo.sp_upsert_area @Version = N'01.03', @No = N'31',   @Description = N'Kassenarbeitsplatz',               @Scope = 1, @Sort = 310;
EXEC dbo.sp_upsert_area @Version = N'01.03', @No = N'32',   @Description = N'Cash-Center',                      @Scope = 1, @Sort = 320;
