/*
 * Removes the selected node's handle and its point from the path. The node's index and position
 * are captured when the command is built, so Undo can rebuild the handle and insert the point
 * where it was. Execute deletes only when the path has at least two points, and it records whether
 * it did.
 */
using UnityEngine;

public class DeleteNodeCommand : Command
{
    CreatePath _path;
    Vector3 position;
    GameObject handle;
    int currentNodeIndex;
    /// <summary>
    /// Set only when Execute removed a node; Redo and Undo check it.
    /// </summary>
    bool borrado;

    public DeleteNodeCommand(CreatePath path)
    {
        _path = path;
        // Captured here because Execute moves currentNodeIndex.
        currentNodeIndex = _path.currentNodeIndex;
        position = path.CurrentNode().transform.position;
    }

    public void Execute()
    {
        if (_path._lr.Count >= 2)
        {
            borrado = true;
            GameObject.Destroy(_path.CurrentNode());
            _path._lr.RemoveAt(_path.currentNodeIndex);
            _path.RelocateNodes();
            _path.AjsutarUltimo();

            // Selection steps back with wraparound: deleting index 0 of four points leaves three,
            // with index 2 selected.
            if (_path.currentNodeIndex == 0)
                _path.currentNodeIndex = _path._lr.Count-1;
            else
                _path.currentNodeIndex--;

            

            // Below three points the shape is hidden.
            if (_path._lr.Count < 3)
                _path.GetComponent<Renderer>().enabled = false;

            _path.DrawCurrentAndNextNode();
            _path.BuildShape();
        }
    }

    /// <summary>
    /// Redo and Undo do nothing when Execute deleted no node.
    /// </summary>
    public void Redo()
    {
        if (!borrado)
            return;
        GameObject.Destroy(_path.CurrentNode());
        _path._lr.RemoveAt(_path.currentNodeIndex);

        // Unlike Execute, Redo keeps the index on the following node and wraps to 0 when the last
        // one went: deleting index 2 of three points leaves two, with index 0 selected.
        if (_path.currentNodeIndex == _path._lr.Count)
            _path.currentNodeIndex = 0;

       
        if (_path._lr.Count < 3)
            _path.GetComponent<Renderer>().enabled = false;

         _path.DrawCurrentAndNextNode();
        _path.BuildShape();
        _path.RelocateNodes();
    }

    public void Undo()
    {
        if (!borrado)
            return;
        handle = GameObject.Instantiate(_path.PathHandle,_path.transform);
        handle.transform.position = position;

        _path.currentNodeIndex = currentNodeIndex;

        _path._lr.Insert(currentNodeIndex, position);
        // The renderer comes back exactly when the count returns to three.
        if (_path._lr.Count == 3)
            _path.GetComponent<Renderer>().enabled = true;

        _path.DrawCurrentAndNextNode();
        _path.BuildShape();
        _path.RelocateNodes();
    }
}
