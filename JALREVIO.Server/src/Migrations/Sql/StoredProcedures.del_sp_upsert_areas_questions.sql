DROP PROCEDURE IF EXISTS dbo.sp_upsert_areas_questions
