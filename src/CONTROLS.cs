/// <summary>
/// Modos de control de UserRotateTouch.controlRotacion (48 y 99 los pone el constructor híbrido con su número).
/// </summary>
public static class CONTROLS
{
    public const int NULACCION_3D = 0; //sin acción sobre el modelo 3D
    public const int MOVER_2D = 2;     //mover en el plano la copia de un pórtico
    public const int MOVER_3D = 18;    //mover en el plano el modelo construido o colocado
}
