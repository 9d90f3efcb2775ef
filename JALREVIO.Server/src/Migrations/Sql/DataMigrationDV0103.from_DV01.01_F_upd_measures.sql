-- Measures.SubdivisionDescription came with DV01.02, but measures of data version 01.01 have no
-- subdivision to take it from (Checklists.SubdivisionId is new as well), so it stays NULL.
-- The effectiveness checks got copies of the testee data of their measures with DV01.02
-- (MeasuresScope, MeasuresTesteeDescription, MeasuresTesteeAddress, MeasuresSubdivisionDescription).
-- Checks without them take the values of their first measure.
UPDATE e
SET    MeasuresScope                  = m.Scope,
       MeasuresTesteeDescription      = m.TesteeDescription,
       MeasuresTesteeAddress          = m.TesteeAddress,
       MeasuresSubdivisionDescription = m.SubdivisionDescription
FROM   Effectiveness e
INNER  JOIN Measures m ON m.Id = (SELECT MIN(m2.Id) FROM Measures m2 WHERE m2.EffectivenessId = e.Id)
WHERE  e.MeasuresScope IS NULL
AND    e.MeasuresTesteeDescription IS NULL;
