-- Links each question of catalogue version 01.03 to its area (the area No is the start of the
-- question No).
EXEC dbo.sp_upsert_areas_questions @Version = N'01.03', @AreaNo = N'01',   @QuestionNo = N'01.01',   @Weight = 1;
EXEC dbo.sp_upsert_areas_questions @Version = N'01.03', @AreaNo = N'01',   @QuestionNo = N'01.02',   @Weight = 1;
EXEC dbo.sp_upsert_areas_questions @Version = N'01.03', @AreaNo = N'02',   @QuestionNo = N'02.01',   @Weight = 1;
EXEC dbo.sp_upsert_areas_questions @Version = N'01.03', @AreaNo = N'03',   @QuestionNo = N'03.01',   @Weight = 1;
EXEC dbo.sp_upsert_areas_questions @Version = N'01.03', @AreaNo = N'10',   @QuestionNo = N'10.01',   @Weight = 1;
EXEC dbo.sp_upsert_areas_questions @Version = N'01.03', @AreaNo = N'10',   @QuestionNo = N'10.02',   @Weight = 2;
EXEC dbo.sp_upsert_areas_questions @Version = N'01.03', @AreaNo = N'11',   @QuestionNo = N'11.01',   @Weight = 2;
EXEC dbo.sp_upsert_areas_questions @Version = N'01.03', @AreaNo = N'11',   @QuestionNo = N'11.02',   @Weight = 1;
EXEC dbo.sp_upsert_areas_questions @Version = N'01.03', @AreaNo = N'12',   @QuestionNo = N'12.01',   @Weight = 1;
EXEC dbo.sp_upsert_areas_questions @Version = N'01.03', @AreaNo = N'12',   @QuestionNo = N'12.02',   @Weight = 1;
EXEC dbo.sp_upsert_areas_questions @Version = N'01.03', @AreaNo = N'12.1', @QuestionNo = N'12.1.01', @Weight = 1;
EXEC dbo.sp_upsert_areas_questions @Version = N'01.03', @AreaNo = N'13',   @QuestionNo = N'13.01',   @Weight = 1;
EXEC dbo.sp_upsert_areas_questions @Version = N'01.03', @AreaNo = N'30',   @QuestionNo = N'30.01',   @Weight = 2;
EXEC dbo.sp_upsert_areas_questions @Version = N'01.03', @AreaNo = N'31',   @QuestionNo = N'31.01',   @Weight = 1;
EXEC dbo.sp_upsert_areas_questions @Version = N'01.03', @AreaNo = N'32',   @QuestionNo = N'32.01',   @Weight = 2;
