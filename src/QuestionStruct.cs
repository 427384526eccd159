using SQLite4Unity3d;

/// <summary>
/// One quiz question of Questions.db: its theme, its cost (the order within the theme), the
/// question, the answer, and whether the answer was already shown.
/// </summary>
[Table("QuestionStruct")]
public class QuestionStruct
{
    public string Theme { get; set; }

    public int Cost { get; set; }

    public string Question { get; set; }

    public string Answer { get; set; }

    public bool IsShowed { get; set; }
}
