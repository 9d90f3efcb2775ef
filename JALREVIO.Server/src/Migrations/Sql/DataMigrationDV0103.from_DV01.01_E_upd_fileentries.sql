-- DefectsFileEntries came with DV01.02. Defects of data version 01.01 get the attachments of their
-- checkpoint, as closing a checklist does now.
INSERT INTO DefectsFileEntries (DefectId, FileEntryId)
SELECT d.Id, cfe.FileEntryId
FROM   Defects d
INNER  JOIN CheckpointsFileEntries cfe ON cfe.CheckpointId = d.CheckpointId
WHERE  NOT EXISTS (SELECT '*' FROM DefectsFileEntries x WHERE x.DefectId = d.Id);

-- UsageCounter came with DV01.02 as 0: it is set to the number of links to the file.
UPDATE FileEntries
SET    UsageCounter = (SELECT COUNT(*) FROM CheckpointsFileEntries x WHERE x.FileEntryId = FileEntries.Id)
                    + (SELECT COUNT(*) FROM DefectsFileEntries x WHERE x.FileEntryId = FileEntries.Id)
                    + (SELECT COUNT(*) FROM MeasuresFileEntries x WHERE x.FileEntryId = FileEntries.Id)
                    + (SELECT COUNT(*) FROM EffectivenessFileEntries x WHERE x.FileEntryId = FileEntries.Id)
                    + (SELECT COUNT(*) FROM LocationsFileEntries x WHERE x.FileEntryId = FileEntries.Id)
                    + (SELECT COUNT(*) FROM CompaniesFileEntries x WHERE x.FileEntryId = FileEntries.Id)
WHERE  UsageCounter = 0;

-- Variant1StorageLocation and Variant2StorageLocation stay NULL; the original file is used where
-- no variant exists.
