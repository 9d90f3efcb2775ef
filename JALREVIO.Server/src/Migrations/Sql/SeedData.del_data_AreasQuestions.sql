-- Removes the links between areas and questions of catalogue version 01.03.
DELETE FROM AreasQuestions
WHERE  AreaId IN (SELECT Id FROM Areas WHERE Version = N'01.03')
OR     QuestionId IN (SELECT Id FROM Questions WHERE Version = N'01.03');
