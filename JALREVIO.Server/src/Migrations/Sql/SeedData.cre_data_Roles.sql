-- The 14 rights of the application as Identity roles. Existing roles are left as they are.
INSERT INTO AspNetRoles (Id, Name, NormalizedName, ConcurrencyStamp)
SELECT CONVERT(nvarchar(450), NEWID()), r.Name, UPPER(r.Name), CONVERT(nvarchar(max), NEWID())
FROM   (VALUES ('AdminRead'), ('AdminWrite'),
               ('MasterdataRead'), ('MasterdataWrite'),
               ('PayingOfficesRead'), ('PayingOfficesWrite'),
               ('ChecklistsRead'), ('ChecklistsWrite'),
               ('DefectsRead'), ('DefectsWrite'),
               ('MeasuresRead'), ('MeasuresWrite'),
               ('EffectivenessRead'), ('EffectivenessWrite')) AS r (Name)
WHERE  NOT EXISTS (SELECT '*' FROM AspNetRoles x WHERE x.NormalizedName = UPPER(r.Name));
