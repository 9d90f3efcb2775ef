-- Removes the categories of catalogue version 01.03 with their glossary entries. Child categories
-- first, because the parent relationship does not cascade.
DELETE FROM Glossary WHERE CategoryId IN (SELECT Id FROM Categories WHERE Version = N'01.03');
DELETE FROM Categories WHERE Version = N'01.03' AND ParentCategoryId IS NOT NULL;
DELETE FROM Categories WHERE Version = N'01.03';
