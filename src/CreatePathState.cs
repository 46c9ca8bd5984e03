/// <summary>
/// Lo que hace el arrastre en los trazados: mover el nodo en el suelo (XZ) o en la máscara (XY), o girar y
/// escalar la textura.
/// </summary>
public enum CreatePathState
{
    MoveXZ,
    MoveXY,
    Rot,
    Escala
}
