-- Rows of data version 01.01 were stored before DataMigration_DV01.02 added the Version column,
-- so their Version is NULL.
-- LastChecklistId came with DV01.02: the last closed checklist of the organisation (a checklist
-- without building and paying office).
UPDATE Company
SET    LastChecklistId = (SELECT TOP 1 cl.Id
                          FROM   Checklists cl
                          WHERE  cl.LocationId IS NULL
                          AND    cl.PayingOfficeId IS NULL
                          AND    cl.State = N'Closed'
                          ORDER  BY cl.FinishedDate DESC, cl.Id DESC)
WHERE  Version IS NULL
AND    LastChecklistId IS NULL;

-- The categories and included areas of the company are moved to the rows of catalogue version
-- 01.03 with the same No; those without such a row are removed. Saving the company rebuilds the
-- included areas in full.
INSERT INTO CompaniesCategories (CompanyId, CategoryId)
SELECT DISTINCT l.CompanyId, n.Id
FROM   CompaniesCategories l
INNER  JOIN Company t ON t.Id = l.CompanyId
INNER  JOIN Categories o ON o.Id = l.CategoryId
INNER  JOIN Categories n ON n.No = o.No AND n.Version = N'01.03'
WHERE  t.Version IS NULL
AND    ISNULL(o.Version, N'') <> N'01.03'
AND    NOT EXISTS (SELECT '*' FROM CompaniesCategories x WHERE x.CompanyId = l.CompanyId AND x.CategoryId = n.Id);

DELETE l
FROM   CompaniesCategories l
INNER  JOIN Company t ON t.Id = l.CompanyId
INNER  JOIN Categories o ON o.Id = l.CategoryId
WHERE  t.Version IS NULL
AND    ISNULL(o.Version, N'') <> N'01.03';

INSERT INTO CompaniesAreas (CompanyId, AreaId, AreaSort, AreaDescription)
SELECT DISTINCT l.CompanyId, n.Id, n.Sort, n.Description
FROM   CompaniesAreas l
INNER  JOIN Company t ON t.Id = l.CompanyId
INNER  JOIN Areas o ON o.Id = l.AreaId
INNER  JOIN Areas n ON n.No = o.No AND n.Version = N'01.03'
WHERE  t.Version IS NULL
AND    ISNULL(o.Version, N'') <> N'01.03'
AND    NOT EXISTS (SELECT '*' FROM CompaniesAreas x WHERE x.CompanyId = l.CompanyId AND x.AreaId = n.Id);

DELETE l
FROM   CompaniesAreas l
INNER  JOIN Company t ON t.Id = l.CompanyId
INNER  JOIN Areas o ON o.Id = l.AreaId
WHERE  t.Version IS NULL
AND    ISNULL(o.Version, N'') <> N'01.03';

UPDATE Company
SET    Version = N'01.03'
WHERE  Version IS NULL;
