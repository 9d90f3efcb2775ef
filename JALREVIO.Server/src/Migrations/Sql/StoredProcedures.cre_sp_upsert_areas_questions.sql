-- Inserts or updates the link between an area and a question, both given by their No within the
-- same catalogue version. Nothing happens when one of the two does not exist.
CREATE PROCEDURE dbo.sp_upsert_areas_questions
    @Version    nvarchar(10),
    @AreaNo     nvarchar(50),
    @QuestionNo nvarchar(50),
    @Weight     int = 1
AS
BEGIN
    SET NOCOUNT ON;

    DECLARE @AreaId int = (SELECT Id FROM Areas WHERE Version = @Version AND No = @AreaNo);
    DECLARE @QuestionId int = (SELECT Id FROM Questions WHERE Version = @Version AND No = @QuestionNo);

    IF @AreaId IS NULL OR @QuestionId IS NULL
        RETURN;

    UPDATE AreasQuestions
    SET    Weight = @Weight
    WHERE  AreaId     = @AreaId
    AND    QuestionId = @QuestionId;

    IF @@ROWCOUNT = 0
        INSERT INTO AreasQuestions (AreaId, QuestionId, Weight)
        VALUES (@AreaId, @QuestionId, @Weight);
END
