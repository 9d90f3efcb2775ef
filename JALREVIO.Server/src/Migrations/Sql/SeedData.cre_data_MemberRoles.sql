-- Roles that members of a risk assessment team can have. Existing descriptions are not added again.
INSERT INTO MemberRoles (Description)
SELECT r.Description
FROM   (VALUES (N'Führungskraft'),
               (N'Fachkraft für Arbeitssicherheit'),
               (N'Betriebsärztin / Betriebsarzt'),
               (N'Sicherheitsbeauftragte(r)'),
               (N'Personalvertretung')) AS r (Description)
WHERE  NOT EXISTS (SELECT '*' FROM MemberRoles m WHERE m.Description = r.Description);
