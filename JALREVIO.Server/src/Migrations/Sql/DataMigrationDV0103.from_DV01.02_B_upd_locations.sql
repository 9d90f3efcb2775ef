-- Rows of data version 01.02 carry Version '01.02'.
-- The categories and included areas of the buildings are moved to the rows of catalogue version
-- 01.03 with the same No; those without such a row are removed. Saving a building rebuilds its
-- included areas in full.
INSERT INTO LocationsCategories (LocationId, CategoryId)
SELECT DISTINCT l.LocationId, n.Id
FROM   LocationsCategories l
INNER  JOIN Locations t ON t.Id = l.LocationId
INNER  JOIN Categories o ON o.Id = l.CategoryId
INNER  JOIN Categories n ON n.No = o.No AND n.Version = N'01.03'
WHERE  t.Version = N'01.02'
AND    ISNULL(o.Version, N'') <> N'01.03'
AND    NOT EXISTS (SELECT '*' FROM LocationsCategories x WHERE x.LocationId = l.LocationId AND x.CategoryId = n.Id);

DELETE l
FROM   LocationsCategories l
INNER  JOIN Locations t ON t.Id = l.LocationId
INNER  JOIN Categories o ON o.Id = l.CategoryId
WHERE  t.Version = N'01.02'
AND    ISNULL(o.Version, N'') <> N'01.03';

INSERT INTO LocationsAreas (LocationId, AreaId, AreaSort, AreaDescription)
SELECT DISTINCT l.LocationId, n.Id, n.Sort, n.Description
FROM   LocationsAreas l
INNER  JOIN Locations t ON t.Id = l.LocationId
INNER  JOIN Areas o ON o.Id = l.AreaId
INNER  JOIN Areas n ON n.No = o.No AND n.Version = N'01.03'
WHERE  t.Version = N'01.02'
AND    ISNULL(o.Version, N'') <> N'01.03'
AND    NOT EXISTS (SELECT '*' FROM LocationsAreas x WHERE x.LocationId = l.LocationId AND x.AreaId = n.Id);

DELETE l
FROM   LocationsAreas l
INNER  JOIN Locations t ON t.Id = l.LocationId
INNER  JOIN Areas o ON o.Id = l.AreaId
WHERE  t.Version = N'01.02'
AND    ISNULL(o.Version, N'') <> N'01.03';

UPDATE Locations
SET    Version = N'01.03'
WHERE  Version = N'01.02';
