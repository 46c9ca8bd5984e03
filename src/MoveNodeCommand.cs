/*
 * Records a node move: the construction step takes the selected index, the path's cursorPosition
 * as the new position and previusPos as the old one. Execute does nothing, since the move has
 * already happened. Redo and Undo write the stored position to both the child transform at that
 * index and the matching _lr point, then rebuild the shape.
 */
using UnityEngine;

public class MoveNodeCommand : Command
{
    string name;
    CreatePath _path;
    Vector3 prevPos;
    Vector3 position;
    int currentNodeIndex;

    public MoveNodeCommand(CreatePath path)
    {
        _path = path;
        name = path.currentNodeIndex.ToString();
        currentNodeIndex = path.currentNodeIndex;
        position = _path.cursorPosition;
        prevPos = path.previusPos;
    }

    public void Execute()
    {
    }

    /// <summary>
    /// Redo and Undo act on the node that was moved, whichever is selected at call time.
    /// </summary>
    public void Redo()
    {
        _path.transform.GetChild(currentNodeIndex).position = position;
        _path._lr[currentNodeIndex] = position;
        _path.BuildShape();
    }

    public void Undo()
    {
        _path.transform.GetChild(currentNodeIndex).position = prevPos;
        _path._lr[currentNodeIndex] = prevPos;
           _path.BuildShape();

    }

    void Start()
    {

    }

    void Update()
    {

    }
}
