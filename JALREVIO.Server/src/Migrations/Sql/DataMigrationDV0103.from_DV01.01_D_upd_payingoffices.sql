-- Rows of data version 01.01 were stored before DataMigration_DV01.02 added the Version column,
-- so their Version is NULL.
-- LastChecklistId came with DV01.02: the last closed checklist of the paying office.
UPDATE PayingOffices
SET    LastChecklistId = (SELECT TOP 1 cl.Id
                          FROM   Checklists cl
                          WHERE  cl.PayingOfficeId = PayingOffices.Id
                          AND    cl.State = N'Closed'
                          ORDER  BY cl.FinishedDate DESC, cl.Id DESC)
WHERE  Version IS NULL
AND    LastChecklistId IS NULL;

-- The properties (with their Selected flag and remark) and included areas of the paying offices
-- are moved to the rows of catalogue version 01.03 with the same No; those without such a row are
-- removed. Saving a paying office rebuilds its included areas in full.
INSERT INTO PayingOfficesProperties (PayingOfficeId, PropertyId, Selected, Remark)
SELECT DISTINCT l.PayingOfficeId, n.Id, l.Selected, l.Remark
FROM   PayingOfficesProperties l
INNER  JOIN PayingOffices t ON t.Id = l.PayingOfficeId
INNER  JOIN PayingOfficePropertyCatalog o ON o.Id = l.PropertyId
INNER  JOIN PayingOfficePropertyCatalog n ON n.No = o.No AND n.Version = N'01.03'
WHERE  t.Version IS NULL
AND    ISNULL(o.Version, N'') <> N'01.03'
AND    NOT EXISTS (SELECT '*' FROM PayingOfficesProperties x WHERE x.PayingOfficeId = l.PayingOfficeId AND x.PropertyId = n.Id);

DELETE l
FROM   PayingOfficesProperties l
INNER  JOIN PayingOffices t ON t.Id = l.PayingOfficeId
INNER  JOIN PayingOfficePropertyCatalog o ON o.Id = l.PropertyId
WHERE  t.Version IS NULL
AND    ISNULL(o.Version, N'') <> N'01.03';

INSERT INTO PayingOfficesAreas (PayingOfficeId, AreaId, AreaSort, AreaDescription)
SELECT DISTINCT l.PayingOfficeId, n.Id, n.Sort, n.Description
FROM   PayingOfficesAreas l
INNER  JOIN PayingOffices t ON t.Id = l.PayingOfficeId
INNER  JOIN Areas o ON o.Id = l.AreaId
INNER  JOIN Areas n ON n.No = o.No AND n.Version = N'01.03'
WHERE  t.Version IS NULL
AND    ISNULL(o.Version, N'') <> N'01.03'
AND    NOT EXISTS (SELECT '*' FROM PayingOfficesAreas x WHERE x.PayingOfficeId = l.PayingOfficeId AND x.AreaId = n.Id);

DELETE l
FROM   PayingOfficesAreas l
INNER  JOIN PayingOffices t ON t.Id = l.PayingOfficeId
INNER  JOIN Areas o ON o.Id = l.AreaId
WHERE  t.Version IS NULL
AND    ISNULL(o.Version, N'') <> N'01.03';

UPDATE PayingOffices
SET    Version = N'01.03'
WHERE  Version IS NULL;
