-- Removes the paying office properties of catalogue version 01.03 with their glossary entries;
-- the PayingOfficesProperties rows that point to them go by cascade.
DELETE FROM Glossary WHERE PayingOfficePropertyId IN (SELECT Id FROM PayingOfficePropertyCatalog WHERE Version = N'01.03');
DELETE FROM PayingOfficePropertyCatalog WHERE Version = N'01.03';
