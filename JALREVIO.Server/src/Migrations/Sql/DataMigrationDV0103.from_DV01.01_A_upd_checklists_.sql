-- Rows of data version 01.01 were stored before DataMigration_DV01.02 added the Version column,
-- so their Version is NULL.
-- Checklists keep their checkpoints as they were answered. They are marked as made with catalogue
-- version 01.01, so they are not taken for checklists of the current version.
UPDATE Checklists
SET    Version = N'01.01'
WHERE  Version IS NULL;

-- FinishedDate came with DV01.02 as well: closed checklists without it get the time of their last
-- answered checkpoint.
UPDATE Checklists
SET    FinishedDate = (SELECT MAX(cp.LastEdit) FROM Checkpoints cp WHERE cp.ChecklistId = Checklists.Id)
WHERE  FinishedDate IS NULL
AND    State = N'Closed';
