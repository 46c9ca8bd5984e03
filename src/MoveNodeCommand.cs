using UnityEngine;

public class MoveNodeCommand : Command
{
    string name;
    CreatePath _path;
    Vector3 prevPos;
    Vector3 position;

    /// <summary>
    /// Records the cursor as the new position and previusPos as the old one. Execute does nothing,
    /// so the command only records the move.
    /// </summary>
    public MoveNodeCommand(CreatePath path)
    {
        _path = path;
        name = path.currentNodeIndex.ToString();
        position = _path.cursorPosition;
        prevPos = path.previusPos;
    }

    public void Execute()
    {
    }

    /// <summary>
    /// Redo and Undo act on the node selected at call time.
    /// </summary>
    public void Redo()
    {
        _path.CurrentNode().transform.position = position;
        _path._lr[_path.currentNodeIndex] = position;
        _path.BuildShape();
    }

    public void Undo()
    {
        _path.CurrentNode().transform.position = prevPos;
        _path._lr[_path.currentNodeIndex] = prevPos;
           _path.BuildShape();

    }

    void Start()
    {

    }

    void Update()
    {

    }
}
