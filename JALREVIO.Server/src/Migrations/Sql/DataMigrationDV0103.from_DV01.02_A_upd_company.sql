-- Rows of data version 01.02 carry Version '01.02'.
-- The categories and included areas of the company are moved to the rows of catalogue version
-- 01.03 with the same No; those without such a row are removed. Saving the company rebuilds the
-- included areas in full.
INSERT INTO CompaniesCategories (CompanyId, CategoryId)
SELECT DISTINCT l.CompanyId, n.Id
FROM   CompaniesCategories l
INNER  JOIN Company t ON t.Id = l.CompanyId
INNER  JOIN Categories o ON o.Id = l.CategoryId
INNER  JOIN Categories n ON n.No = o.No AND n.Version = N'01.03'
WHERE  t.Version = N'01.02'
AND    ISNULL(o.Version, N'') <> N'01.03'
AND    NOT EXISTS (SELECT '*' FROM CompaniesCategories x WHERE x.CompanyId = l.CompanyId AND x.CategoryId = n.Id);

DELETE l
FROM   CompaniesCategories l
INNER  JOIN Company t ON t.Id = l.CompanyId
INNER  JOIN Categories o ON o.Id = l.CategoryId
WHERE  t.Version = N'01.02'
AND    ISNULL(o.Version, N'') <> N'01.03';

INSERT INTO CompaniesAreas (CompanyId, AreaId, AreaSort, AreaDescription)
SELECT DISTINCT l.CompanyId, n.Id, n.Sort, n.Description
FROM   CompaniesAreas l
INNER  JOIN Company t ON t.Id = l.CompanyId
INNER  JOIN Areas o ON o.Id = l.AreaId
INNER  JOIN Areas n ON n.No = o.No AND n.Version = N'01.03'
WHERE  t.Version = N'01.02'
AND    ISNULL(o.Version, N'') <> N'01.03'
AND    NOT EXISTS (SELECT '*' FROM CompaniesAreas x WHERE x.CompanyId = l.CompanyId AND x.AreaId = n.Id);

DELETE l
FROM   CompaniesAreas l
INNER  JOIN Company t ON t.Id = l.CompanyId
INNER  JOIN Areas o ON o.Id = l.AreaId
WHERE  t.Version = N'01.02'
AND    ISNULL(o.Version, N'') <> N'01.03';

UPDATE Company
SET    Version = N'01.03'
WHERE  Version = N'01.02';
