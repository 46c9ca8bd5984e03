using UnityEngine;

/// <summary>
/// Añade un nodo detrás del seleccionado y lo deja seleccionado. El primero va en el origen del sistema de
/// referencia; cada uno de los siguientes, a un metro del seleccionado y un cuarto de vuelta más girado que el
/// anterior en el plano que se edita, así que tres nodos seguidos ya encierran un área que luego se arrastra.
/// </summary>
public class AddNodeCommand : Command
{
    /// <summary>
    /// X y Z del origen del suelo: el sistema de referencia cuando se añadió el último nodo.
    /// </summary>
    public static float x;
    public static float z;

    static readonly Vector2[] pasos = { new Vector2(1, 0), new Vector2(0, 1), new Vector2(-1, 0), new Vector2(0, -1) };

    CreatePath _path;
    Vector3 position;
    int currentNodeIndex;
    int previousNodeIndex;

    public AddNodeCommand(CreatePath path)
    {
        _path = path;
    }

    public void Execute()
    {
        Vector3 origen = GameObject.Find("sistema_referencia").transform.position;
        x = origen.x;
        z = origen.z;

        int total = _path._lr.Count;
        previousNodeIndex = _path.currentNodeIndex;
        currentNodeIndex = total == 0 ? 0 : previousNodeIndex + 1;

        if (total == 0)
        {
            position = origen;
        }
        else
        {
            Vector2 paso = pasos[(total - 1) % pasos.Length];
            if (Singleton<CreatePathManager>.Instance.State == CreatePathState.MoveXY)
                position = _path._lr[previousNodeIndex] + new Vector3(paso.x, paso.y, 0);
            else
                position = _path._lr[previousNodeIndex] + new Vector3(paso.x, 0, paso.y);
        }

        Redo();
    }

    /// <summary>
    /// Vuelve a poner el nodo en el mismo sitio, como DeleteNodeCommand.Undo.
    /// </summary>
    public void Redo()
    {
        GameObject handle = GameObject.Instantiate(_path.PathHandle, _path.transform);
        handle.transform.position = position;

        _path.currentNodeIndex = currentNodeIndex;
        _path._lr.Insert(currentNodeIndex, position);
        // Con el tercer punto ya hay un área que rellenar.
        if (_path._lr.Count == 3)
            _path.GetComponent<Renderer>().enabled = true;

        _path.DrawCurrentAndNextNode();
        _path.BuildShape();
        _path.RelocateNodes();
    }

    /// <summary>
    /// Quita el nodo y vuelve a seleccionar el de antes. Los nodos son iguales: se destruye el último hijo y
    /// RelocateNodes recoloca los demás según _lr.
    /// </summary>
    public void Undo()
    {
        GameObject.Destroy(_path.transform.GetChild(_path.transform.childCount - 1).gameObject);
        _path._lr.RemoveAt(currentNodeIndex);
        _path.currentNodeIndex = previousNodeIndex;

        // Con menos de tres puntos no hay área: el relleno se oculta.
        if (_path._lr.Count < 3)
            _path.GetComponent<Renderer>().enabled = false;

        if (_path._lr.Count > 0)
        {
            _path.RelocateNodes();
            _path.DrawCurrentAndNextNode();
        }
        _path.BuildShape();
    }
}
