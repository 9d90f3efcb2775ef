DROP PROCEDURE IF EXISTS dbo.sp_upsert_question
