-- The property of the cash centre area (area No '32') of each paying office follows the
-- HasCashCenter flag of its building, as saving a building does.
UPDATE pp
SET    Selected = l.HasCashCenter
FROM   PayingOfficesProperties pp
INNER  JOIN PayingOffices po ON po.Id = pp.PayingOfficeId
INNER  JOIN Locations l ON l.Id = po.LocationId
INNER  JOIN PayingOfficePropertyCatalog c ON c.Id = pp.PropertyId
INNER  JOIN Areas a ON a.Id = c.AreaId
WHERE  a.No = N'32'
AND    a.Version = N'01.03';
