-- Removes the areas of catalogue version 01.03.
DELETE FROM Areas WHERE Version = N'01.03';
