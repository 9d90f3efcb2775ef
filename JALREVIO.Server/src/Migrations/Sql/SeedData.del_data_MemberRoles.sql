-- Removes the member roles added by cre_data_MemberRoles.
DELETE FROM MemberRoles
WHERE  Description IN (N'Führungskraft', N'Fachkraft für Arbeitssicherheit', N'Betriebsärztin / Betriebsarzt',
                       N'Sicherheitsbeauftragte(r)', N'Personalvertretung');
