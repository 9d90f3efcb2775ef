-- Paying office properties of catalogue version 01.03, one tab per step of the paying office form.
-- A 'Fixed' entry without parents always brings its area into the paying office, other entries
-- only when selected. Parents holds the ';'-separated No values of the parent entries. Entries of
-- one ChoiceGroup are alternatives; the form requires a choice in groups such as '11' and '21'.
-- The entry with area '32' (cash centre) is preselected from the building's HasCashCenter.
EXEC dbo.sp_upsert_payingofficeproperty @Version = N'01.03', @No = N'1',     @Type = N'Headline', @Tab = 1, @Sort = 10,  @Indent = 0,
     @Description = N'Allgemeine Angaben';
EXEC dbo.sp_upsert_payingofficeproperty @Version = N'01.03', @No = N'1.1',   @Type = N'Fixed',    @Tab = 1, @Sort = 20,  @Indent = 0,
     @Description = N'Geschäftsstelle mit Publikumsverkehr', @AreaNo = N'30';
EXEC dbo.sp_upsert_payingofficeproperty @Version = N'01.03', @No = N'1.2',   @Type = N'Choice',   @Tab = 1, @Sort = 30,  @Indent = 0,
     @Description = N'Hauptgeschäftsstelle', @ChoiceGroup = N'11';
EXEC dbo.sp_upsert_payingofficeproperty @Version = N'01.03', @No = N'1.3',   @Type = N'Choice',   @Tab = 1, @Sort = 40,  @Indent = 0,
     @Description = N'Nebenstelle', @ChoiceGroup = N'11';
EXEC dbo.sp_upsert_payingofficeproperty @Version = N'01.03', @No = N'1.4',   @Type = N'Option',   @Tab = 1, @Sort = 50,  @Indent = 0,
     @Description = N'Kassenarbeitsplatz vorhanden', @AreaNo = N'31';
EXEC dbo.sp_upsert_payingofficeproperty @Version = N'01.03', @No = N'2',     @Type = N'Headline', @Tab = 2, @Sort = 60,  @Indent = 0,
     @Description = N'Kassensicherung';
EXEC dbo.sp_upsert_payingofficeproperty @Version = N'01.03', @No = N'2.1',   @Type = N'Option',   @Tab = 2, @Sort = 70,  @Indent = 0,
     @Description = N'Hauptkasse / Cash-Center vorhanden', @AreaNo = N'32';
EXEC dbo.sp_upsert_payingofficeproperty @Version = N'01.03', @No = N'2.1.1', @Type = N'Subitem',  @Tab = 2, @Sort = 80,  @Indent = 5,
     @Description = N'Tresor mit Zeitschloss im Cash-Center', @Parents = N'2.1';
EXEC dbo.sp_upsert_payingofficeproperty @Version = N'01.03', @No = N'2.2',   @Type = N'Choice',   @Tab = 2, @Sort = 90,  @Indent = 0,
     @Description = N'Kassensicherung durch Tresor', @ChoiceGroup = N'21';
EXEC dbo.sp_upsert_payingofficeproperty @Version = N'01.03', @No = N'2.3',   @Type = N'Choice',   @Tab = 2, @Sort = 100, @Indent = 0,
     @Description = N'Kassensicherung durch Geldautomat', @ChoiceGroup = N'21';
EXEC dbo.sp_upsert_payingofficeproperty @Version = N'01.03', @No = N'3',     @Type = N'Headline', @Tab = 3, @Sort = 110, @Indent = 0,
     @Description = N'Gefährdungsbeurteilung';
EXEC dbo.sp_upsert_payingofficeproperty @Version = N'01.03', @No = N'3.1',   @Type = N'Text',     @Tab = 3, @Sort = 120, @Indent = 0,
     @Description = N'Ergebnis der Gefährdungsbeurteilung für Bargeld', @RemarkType = N'Always',
     @RemarkHint = N'Bitte das Ergebnis der Gefährdungsbeurteilung eintragen.';
