/*
 * Moves the path's selected node forward by one with wraparound; Redo repeats that step and Undo
 * steps back. With four points, index 3 goes to 0, and Undo from 0 goes to 3. Each call reads the
 * point count at the time it runs.
 */
using UnityEngine;

public class SelectNextNodeCommand : Command
{
    CreatePath _path;
    Vector3 position;
    GameObject handle;
    string name;

    public SelectNextNodeCommand(CreatePath path)
    {
        _path = path;
    }

    public void Execute()
    {
        int total = _path._lr.Count;

        if (_path.currentNodeIndex+1 == total)
             _path.currentNodeIndex = 0;
        else
            _path.currentNodeIndex++;
     
        _path.DrawCurrentAndNextNode();
    }

   public void Redo()
    {
        int total = _path._lr.Count;

        if (_path.currentNodeIndex+1 == total)
             _path.currentNodeIndex = 0;
        else
            _path.currentNodeIndex++;
     
        _path.DrawCurrentAndNextNode();
    }

    public void Undo()
    {
        int total = _path._lr.Count;

        if (_path.currentNodeIndex == 0)
            _path.currentNodeIndex = total - 1;
        else
            _path.currentNodeIndex--;

        _path.DrawCurrentAndNextNode();
    }
}
