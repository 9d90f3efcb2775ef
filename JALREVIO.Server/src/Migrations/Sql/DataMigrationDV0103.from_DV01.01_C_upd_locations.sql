-- Rows of data version 01.01 were stored before DataMigration_DV01.02 added the Version column,
-- so their Version is NULL.
-- LastChecklistId, PayingOfficeLastCheck and PayingOfficeLastChecklistId came with DV01.02: the last
-- closed checklist of the building itself and of its paying office.
UPDATE Locations
SET    LastChecklistId = (SELECT TOP 1 cl.Id
                          FROM   Checklists cl
                          WHERE  cl.LocationId = Locations.Id
                          AND    cl.PayingOfficeId IS NULL
                          AND    cl.State = N'Closed'
                          ORDER  BY cl.FinishedDate DESC, cl.Id DESC)
WHERE  Version IS NULL
AND    LastChecklistId IS NULL;

UPDATE Locations
SET    PayingOfficeLastCheck = (SELECT MAX(po.LastCheck) FROM PayingOffices po WHERE po.LocationId = Locations.Id),
       PayingOfficeLastChecklistId = (SELECT TOP 1 cl.Id
                                      FROM   Checklists cl
                                      INNER  JOIN PayingOffices po ON po.Id = cl.PayingOfficeId
                                      WHERE  po.LocationId = Locations.Id
                                      AND    cl.State = N'Closed'
                                      ORDER  BY cl.FinishedDate DESC, cl.Id DESC)
WHERE  Version IS NULL
AND    PayingOfficeLastChecklistId IS NULL;

-- The categories and included areas of the buildings are moved to the rows of catalogue version
-- 01.03 with the same No; those without such a row are removed. Saving a building rebuilds its
-- included areas in full.
INSERT INTO LocationsCategories (LocationId, CategoryId)
SELECT DISTINCT l.LocationId, n.Id
FROM   LocationsCategories l
INNER  JOIN Locations t ON t.Id = l.LocationId
INNER  JOIN Categories o ON o.Id = l.CategoryId
INNER  JOIN Categories n ON n.No = o.No AND n.Version = N'01.03'
WHERE  t.Version IS NULL
AND    ISNULL(o.Version, N'') <> N'01.03'
AND    NOT EXISTS (SELECT '*' FROM LocationsCategories x WHERE x.LocationId = l.LocationId AND x.CategoryId = n.Id);

DELETE l
FROM   LocationsCategories l
INNER  JOIN Locations t ON t.Id = l.LocationId
INNER  JOIN Categories o ON o.Id = l.CategoryId
WHERE  t.Version IS NULL
AND    ISNULL(o.Version, N'') <> N'01.03';

INSERT INTO LocationsAreas (LocationId, AreaId, AreaSort, AreaDescription)
SELECT DISTINCT l.LocationId, n.Id, n.Sort, n.Description
FROM   LocationsAreas l
INNER  JOIN Locations t ON t.Id = l.LocationId
INNER  JOIN Areas o ON o.Id = l.AreaId
INNER  JOIN Areas n ON n.No = o.No AND n.Version = N'01.03'
WHERE  t.Version IS NULL
AND    ISNULL(o.Version, N'') <> N'01.03'
AND    NOT EXISTS (SELECT '*' FROM LocationsAreas x WHERE x.LocationId = l.LocationId AND x.AreaId = n.Id);

DELETE l
FROM   LocationsAreas l
INNER  JOIN Locations t ON t.Id = l.LocationId
INNER  JOIN Areas o ON o.Id = l.AreaId
WHERE  t.Version IS NULL
AND    ISNULL(o.Version, N'') <> N'01.03';

UPDATE Locations
SET    Version = N'01.03'
WHERE  Version IS NULL;
