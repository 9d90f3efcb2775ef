-- Removes the questions of catalogue version 01.03 with their glossary entries. Checkpoints keep
-- their copied text; their QuestionId has no foreign key.
DELETE FROM Glossary WHERE QuestionId IN (SELECT Id FROM Questions WHERE Version = N'01.03');
DELETE FROM Questions WHERE Version = N'01.03';
