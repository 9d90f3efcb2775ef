-- Questions of catalogue version 01.03. No starts with the No of the area the question belongs to.
EXEC dbo.sp_upsert_question @Version = N'01.03', @No = N'01.01', @Mainarea = N'Organisation des Arbeitsschutzes',
     @Text = N'Ist eine Fachkraft für Arbeitssicherheit schriftlich bestellt?',
     @Description = N'Eine Fachkraft für Arbeitssicherheit ist schriftlich bestellt.',
     @Hint = N'Bestellungsurkunde einsehen.', @Hazard = N'Fehlende sicherheitstechnische Beratung',
     @Action = N'Es ist keine Fachkraft für Arbeitssicherheit bestellt.', @Legal = N'ASiG § 5';
EXEC dbo.sp_upsert_question @Version = N'01.03', @No = N'01.02', @Mainarea = N'Organisation des Arbeitsschutzes',
     @Text = N'Ist eine Betriebsärztin oder ein Betriebsarzt bestellt?',
     @Description = N'Eine Betriebsärztin oder ein Betriebsarzt ist bestellt.',
     @Hazard = N'Fehlende arbeitsmedizinische Betreuung',
     @Action = N'Es ist keine betriebsärztliche Betreuung bestellt.', @Legal = N'ASiG § 2';
EXEC dbo.sp_upsert_question @Version = N'01.03', @No = N'02.01', @Mainarea = N'Unterweisung und Qualifikation',
     @Text = N'Werden die Beschäftigten mindestens einmal jährlich unterwiesen?',
     @Description = N'Die Beschäftigten werden mindestens einmal jährlich unterwiesen.',
     @Hint = N'Unterweisungsnachweise einsehen.', @Hazard = N'Fehlverhalten aus Unkenntnis',
     @Action = N'Die jährliche Unterweisung ist nicht nachgewiesen.', @Legal = N'ArbSchG § 12', @Legal2 = N'DGUV Vorschrift 1 § 4';
EXEC dbo.sp_upsert_question @Version = N'01.03', @No = N'03.01', @Mainarea = N'Psychische Belastung',
     @Text = N'Ist die psychische Belastung in der Gefährdungsbeurteilung berücksichtigt?',
     @Description = N'Die psychische Belastung ist in der Gefährdungsbeurteilung berücksichtigt.',
     @Hazard = N'Gesundheitliche Beeinträchtigung durch psychische Belastung',
     @Action = N'Die psychische Belastung ist nicht beurteilt.', @Legal = N'ArbSchG § 5 Abs. 3 Nr. 6', @MentalHealthRelated = 1;
EXEC dbo.sp_upsert_question @Version = N'01.03', @No = N'10.01', @Mainarea = N'Gebäude und Verkehrswege',
     @Text = N'Sind die Verkehrswege frei von Stolperstellen?',
     @Description = N'Die Verkehrswege sind frei von Stolperstellen.',
     @Hazard = N'Stolpern, Rutschen, Stürzen',
     @Action = N'Auf den Verkehrswegen gibt es Stolperstellen.', @Legal = N'ArbStättV Anhang 1.8', @Legal2 = N'ASR A1.8';
EXEC dbo.sp_upsert_question @Version = N'01.03', @No = N'10.02', @Mainarea = N'Gebäude und Verkehrswege',
     @Text = N'Sind die Notausgänge gekennzeichnet und frei zugänglich?',
     @Description = N'Die Notausgänge sind gekennzeichnet und frei zugänglich.',
     @Hazard = N'Behinderte Flucht im Gefahrfall',
     @Action = N'Notausgänge sind nicht gekennzeichnet oder verstellt.', @Legal = N'ASR A2.3';
EXEC dbo.sp_upsert_question @Version = N'01.03', @No = N'11.01', @Mainarea = N'Brandschutz',
     @Text = N'Sind Feuerlöscher in ausreichender Zahl vorhanden und geprüft?',
     @Description = N'Feuerlöscher sind in ausreichender Zahl vorhanden und geprüft.',
     @Hazard = N'Ausbreitung von Entstehungsbränden',
     @Action = N'Feuerlöscher fehlen oder sind nicht geprüft.', @Legal = N'ASR A2.2';
EXEC dbo.sp_upsert_question @Version = N'01.03', @No = N'11.02', @Mainarea = N'Brandschutz',
     @Text = N'Wird die Brandmeldeanlage regelmäßig gewartet?',
     @Description = N'Die Brandmeldeanlage wird regelmäßig gewartet.',
     @Hazard = N'Zu späte Alarmierung im Brandfall',
     @Action = N'Die Wartung der Brandmeldeanlage ist nicht nachgewiesen.', @Legal = N'DIN 14675', @Omissible = 1;
EXEC dbo.sp_upsert_question @Version = N'01.03', @No = N'12.01', @Mainarea = N'Büroräume',
     @Text = N'Sind die Büroräume ausreichend beleuchtet?',
     @Description = N'Die Büroräume sind ausreichend beleuchtet.',
     @Hazard = N'Ermüdung, Fehlhaltungen',
     @Action = N'Die Beleuchtung der Büroräume ist unzureichend.', @Legal = N'ASR A3.4';
EXEC dbo.sp_upsert_question @Version = N'01.03', @No = N'12.02', @Mainarea = N'Büroräume',
     @Text = N'Sind die Bildschirmarbeitsplätze ergonomisch eingerichtet?',
     @Description = N'Die Bildschirmarbeitsplätze sind ergonomisch eingerichtet.',
     @Hint = N'Wird die Teilkomponente Bildschirmarbeitsplätze geprüft, wird diese Frage dort beantwortet.',
     @Hazard = N'Muskel-Skelett-Beschwerden',
     @Action = N'Bildschirmarbeitsplätze sind nicht ergonomisch eingerichtet.', @Legal = N'ArbStättV Anhang 6', @SubAreaNo = N'12.1';
EXEC dbo.sp_upsert_question @Version = N'01.03', @No = N'12.1.01', @Mainarea = N'Bildschirmarbeitsplätze',
     @Text = N'Ist der Bildschirm blendfrei aufgestellt?',
     @Description = N'Der Bildschirm ist blendfrei aufgestellt.',
     @Hazard = N'Blendung, Ermüdung der Augen',
     @Action = N'Der Bildschirm ist nicht blendfrei aufgestellt.', @Legal = N'ArbStättV Anhang 6.1';
EXEC dbo.sp_upsert_question @Version = N'01.03', @No = N'13.01', @Mainarea = N'Lager',
     @Text = N'Sind die Regale standsicher aufgestellt und mit der zulässigen Last gekennzeichnet?',
     @Description = N'Die Regale sind standsicher aufgestellt und mit der zulässigen Last gekennzeichnet.',
     @Hazard = N'Umstürzende Regale, herabfallende Lasten',
     @Action = N'Regale sind nicht standsicher oder nicht gekennzeichnet.', @Legal = N'DGUV Regel 108-007';
EXEC dbo.sp_upsert_question @Version = N'01.03', @No = N'30.01', @Mainarea = N'Geschäftsstelle allgemein',
     @Text = N'Ist die Geschäftsstelle gegen unbefugten Zutritt gesichert?',
     @Description = N'Die Geschäftsstelle ist gegen unbefugten Zutritt gesichert.',
     @Hazard = N'Überfall',
     @Action = N'Die Geschäftsstelle ist nicht gegen unbefugten Zutritt gesichert.', @Legal = N'DGUV Vorschrift 25';
EXEC dbo.sp_upsert_question @Version = N'01.03', @No = N'31.01', @Mainarea = N'Kassenarbeitsplatz',
     @Text = N'Ist der Kassenarbeitsplatz ergonomisch gestaltet?',
     @Description = N'Der Kassenarbeitsplatz ist ergonomisch gestaltet.',
     @Hazard = N'Muskel-Skelett-Beschwerden',
     @Action = N'Der Kassenarbeitsplatz ist nicht ergonomisch gestaltet.';
EXEC dbo.sp_upsert_question @Version = N'01.03', @No = N'32.01', @Mainarea = N'Cash-Center',
     @Text = N'Ist der Geldtransport im Cash-Center schriftlich geregelt?',
     @Description = N'Der Geldtransport im Cash-Center ist schriftlich geregelt.',
     @Hazard = N'Überfall beim Geldtransport',
     @Action = N'Für den Geldtransport gibt es keine schriftliche Regelung.', @Legal = N'DGUV Vorschrift 25 § 4';
