-- Removes leading and trailing blanks from the e-mail addresses of persons and users.
UPDATE Persons
SET    Email = LTRIM(RTRIM(Email))
WHERE  Email <> LTRIM(RTRIM(Email));

UPDATE AspNetUsers
SET    Email = LTRIM(RTRIM(Email)),
       NormalizedEmail = LTRIM(RTRIM(NormalizedEmail))
WHERE  Email <> LTRIM(RTRIM(Email))
OR     NormalizedEmail <> LTRIM(RTRIM(NormalizedEmail));
