/// <summary>
/// Una edición de un trazado que CreatePathManager guarda para deshacerla y rehacerla.
/// </summary>
public interface Command
{
    void Execute();
    void Undo();
    void Redo();
}
