/*
 * Lets a user drag five screen markers, then fits a target object's position, rotation and uniform
 * scale to them. HandleInput picks the marker under a mouse press and moves it while the button is
 * held, keeping coordinates normalized to 0–1 with the origin at the bottom left.
 * CalculatePerspective casts a camera ray through each marker and takes the point at
 * distanciaProyeccion along every ray. From those points it builds a starting orientation, refines
 * it with OptimizeRotation (which filters candidates with ValidateGeometricConstraints and scores
 * them with CalculateRotationError), and derives scale from the entered distances. OnGUI draws the
 * markers and an immediate-mode panel whose fields read and write the same values every frame.
 */
using UnityEngine;

public class ForcedPerspectiveSystem : MonoBehaviour
{
    [Header("GameObject a posicionar")]
    public GameObject targetObject;

    [Header("Configuración de puntos")]
    public bool showPoints = true;
    public Color pointColor = Color.red;
    /// <summary>
    /// Marker diameter in GUI pixels; the panel slider limits it to 8–30.
    /// </summary>
    public float pointSize = 15f;

    [Header("Distancias en metros")]
    public float distanciaIzquierda = 1.0f;
    public float distanciaDerecha = 1.0f;
    public float distanciaAltura = 1.0f;
    /// <summary>
    /// Distance along each camera ray at which every marker becomes a world point, so all five
    /// points lie at the same range along their rays.
    /// </summary>
    public float distanciaProyeccion = 5.0f;

    // Posiciones en pantalla (0-1)
    private Vector2 puntoCentro = new Vector2(0.5f, 0.5f);
    private Vector2 puntoIzquierda = new Vector2(0.3f, 0.5f);
    private Vector2 puntoDerecha = new Vector2(0.7f, 0.5f);
    private Vector2 puntoAltura = new Vector2(0.5f, 0.7f);
    private Vector2 puntoProyeccion = new Vector2(0.5f, 0.3f);

    // Control de arrastre
    private int selectedPoint = -1;
    private Camera cam;
    /// <summary>
    /// True only between a press that landed on a marker and the release.
    /// </summary>
    private bool isDragging = false;

    // Resultados
    private Vector3 calculatedPosition;
    private Vector3 calculatedScale;
    private Vector3 calculatedRotation;
    /// <summary>
    /// Set after the first successful CalculatePerspective; until then the panel hides the results
    /// block.
    /// </summary>
    private bool hasCalculated = false;

    void Start()
    {
        // Uses a Camera on the same GameObject if one exists, else the main camera; if neither
        // exists cam stays null and CalculatePerspective refuses to run.
        cam = GetComponent<Camera>();
        if (cam == null)
        {
            cam = Camera.main;
        }

        // Forzar perspectiva
        if (cam != null && cam.orthographic)
        {
            Debug.LogWarning("Este script está optimizado para cámaras de perspectiva. Cambiando a perspectiva.");
            // An orthographic camera casts parallel rays, so the spread between the world points
            // would not grow with distanciaProyeccion.
            cam.orthographic = false;
        }
    }

    void Update()
    {
        if (!Application.isPlaying) return;

        HandleInput();
    }

    void HandleInput()
    {
        // Manejar arrastre
        if (Input.GetMouseButtonDown(0))
        {
            // Input.mousePosition has its origin at the bottom left, matching the normalized
            // marker coordinates; for example, (960, 270) on a 1920×1080 screen gives (0.5, 0.25).
            Vector2 mousePos = Input.mousePosition;
            Vector2 normalizedPos = new Vector2(
                mousePos.x / Screen.width,
                mousePos.y / Screen.height
            );

            // Only a press within reach of a marker starts a drag; a press elsewhere leaves
            // selectedPoint at -1.
            selectedPoint = GetNearestPoint(normalizedPos);
            if (selectedPoint >= 0)
            {
                isDragging = true;
            }
        }

        if (isDragging && Input.GetMouseButton(0))
        {
            Vector2 mousePos = Input.mousePosition;
            Vector2 normalizedPos = new Vector2(
                mousePos.x / Screen.width,
                mousePos.y / Screen.height
            );

            // Runs on every frame the button is held, so the marker follows the cursor until
            // release.
            UpdatePointPosition(selectedPoint, normalizedPos);
        }

        if (Input.GetMouseButtonUp(0))
        {
            isDragging = false;
            selectedPoint = -1;
        }
    }

    int GetNearestPoint(Vector2 screenPos)
    {
        // The radius is in normalized units, so it reaches 5% of the width horizontally and 5% of
        // the height vertically (96 px by 54 px on 1920×1080). Where markers overlap, the earlier
        // check below wins, so CENTRO takes priority.
        float detectionRadius = 0.05f;

        if (Vector2.Distance(screenPos, puntoCentro) < detectionRadius)
            return 0;
        if (Vector2.Distance(screenPos, puntoIzquierda) < detectionRadius)
            return 1;
        if (Vector2.Distance(screenPos, puntoDerecha) < detectionRadius)
            return 2;
        if (Vector2.Distance(screenPos, puntoAltura) < detectionRadius)
            return 3;
        if (Vector2.Distance(screenPos, puntoProyeccion) < detectionRadius)
            return 4;

        return -1;
    }

    void UpdatePointPosition(int pointIndex, Vector2 newPos)
    {
        // Clamping keeps every marker on screen, so the rays in CalculatePerspective always pass
        // through the visible view.
        newPos.x = Mathf.Clamp01(newPos.x);
        newPos.y = Mathf.Clamp01(newPos.y);

        // Any index outside 0–4 changes nothing.
        switch (pointIndex)
        {
            case 0: puntoCentro = newPos; break;
            case 1: puntoIzquierda = newPos; break;
            case 2: puntoDerecha = newPos; break;
            case 3: puntoAltura = newPos; break;
            case 4: puntoProyeccion = newPos; break;
        }
    }

    public void CalculatePerspective()
    {
        if (targetObject == null || cam == null)
        {
            Debug.LogError("Target Object o Camera no asignados");
            return;
        }

        // Convertir posiciones normalizadas a rayos
        Ray rayCentro = cam.ScreenPointToRay(new Vector3(puntoCentro.x * Screen.width, puntoCentro.y * Screen.height, 0));
        // Normalized coordinates are scaled back to pixels because ScreenPointToRay expects
        // screen-space input.
        Ray rayIzq = cam.ScreenPointToRay(new Vector3(puntoIzquierda.x * Screen.width, puntoIzquierda.y * Screen.height, 0));
        Ray rayDer = cam.ScreenPointToRay(new Vector3(puntoDerecha.x * Screen.width, puntoDerecha.y * Screen.height, 0));
        Ray rayAlt = cam.ScreenPointToRay(new Vector3(puntoAltura.x * Screen.width, puntoAltura.y * Screen.height, 0));
        Ray rayProy = cam.ScreenPointToRay(new Vector3(puntoProyeccion.x * Screen.width, puntoProyeccion.y * Screen.height, 0));

        // Calcular posiciones en 3D DIRECTAMENTE
        Vector3 posCentro = rayCentro.GetPoint(distanciaProyeccion);
        Vector3 posIzq = rayIzq.GetPoint(distanciaProyeccion);
        Vector3 posDer = rayDer.GetPoint(distanciaProyeccion);
        Vector3 posAlt = rayAlt.GetPoint(distanciaProyeccion);
        Vector3 posProy = rayProy.GetPoint(distanciaProyeccion);

        // Coinciding IZQ and DER, or CENTRO and ALT, leave no span to scale by, so nothing is applied.
        if (posIzq == posDer || posCentro == posAlt)
        {
            Debug.LogError("Puntos coincidentes: no se puede calcular la escala");
            return;
        }

        // The object is centred on the CENTRO point, not on the midpoint of IZQ and DER.
        calculatedPosition = posCentro;

        // OPTIMIZACIÓN DE ROTACIÓN PARA MEJAR LA PERSPECTIVA FORZADA
        // Calcular dirección hacia el centro (forward del objeto)
        Vector3 objectForward = (posCentro - posProy).normalized;

        // Calcular dirección hacia arriba (up del objeto)
        Vector3 objectUp = (posAlt - posCentro).normalized;

        // Calcular dirección hacia la derecha (right del objeto)
        Vector3 objectRight = Vector3.Cross(objectUp, objectForward).normalized;

        // Recalcular objectUp para asegurar ortogonalidad perfecta
        objectUp = Vector3.Cross(objectForward, objectRight).normalized;

        // Verificar que derecha/izquierda estén alineados con el vector right
        Vector3 lateralDir = (posDer - posIzq).normalized;
        // If DER lies on the left side of the frame built from forward and up, right is negated.
        // Rebuilding up from it negates up too, so the base rotation becomes the unflipped one
        // turned 180° about forward.
        if (Vector3.Dot(objectRight, lateralDir) < 0)
        {
            // Los puntos están invertidos, ajustar dirección
            objectRight = -objectRight;
            objectUp = Vector3.Cross(objectForward, objectRight).normalized;
        }

        // Crear rotación base
        Quaternion baseRotation = Quaternion.LookRotation(objectForward, objectUp);

        // OPTIMIZAR ROTACIÓN con búsqueda local
        Quaternion optimizedRotation = OptimizeRotation(baseRotation,
            posCentro, posIzq, posDer, posAlt, posProy);

        // Kept as Euler angles only for the panel and the log; the quaternion itself is applied to
        // the transform.
        calculatedRotation = optimizedRotation.eulerAngles;

        // Calcular escala basada en distancias
        float anchoReal = Vector3.Distance(posDer, posIzq);
        // Entered width over the world span between IZQ and DER. For example, 1 m + 1 m over a 0.8
        // m span gives 2.5.
        float escalaAncho = (distanciaIzquierda + distanciaDerecha) / anchoReal;

        // Both spans are non-zero here, because coinciding point pairs returned earlier.
        float altoReal = Vector3.Distance(posCentro, posAlt);
        float escalaAlto = distanciaAltura / altoReal;

        // Example: 1 m entered for height over a 0.5 m span gives 2.0, and with a width ratio of
        // 2.5 the final uniform scale is (2.5 + 2.0) / 2 = 2.25.
        float escalaFinal = (escalaAncho + escalaAlto) / 2f;
        // The scale is uniform, so width and height ratios that disagree are averaged rather than
        // applied per axis.
        calculatedScale = Vector3.one * escalaFinal;

        // APLICAR TRANSFORMACIONES
        targetObject.transform.position = calculatedPosition;
        targetObject.transform.rotation = optimizedRotation;
        targetObject.transform.localScale = calculatedScale;

        hasCalculated = true;

        Debug.Log("Perspectiva optimizada:");
        Debug.Log($"Posición: {calculatedPosition}");
        Debug.Log($"Rotación base: {baseRotation.eulerAngles}");
        Debug.Log($"Rotación optimizada: {calculatedRotation}");
        Debug.Log($"Escala: {calculatedScale}");
    }

    /// <summary>
    /// Optimiza la rotación usando búsqueda local alrededor de la rotación inicial
    /// </summary>
    Quaternion OptimizeRotation(Quaternion baseRotation, Vector3 centro, Vector3 izquierda,
        Vector3 derecha, Vector3 altura, Vector3 proyeccion)
    {
        // Starts from the unpenalized base score. The zero-offset candidate scores the same and
        // cannot replace it, because the comparison below is strict.
        Quaternion bestRotation = baseRotation;
        float bestError = CalculateRotationError(baseRotation, centro, izquierda, derecha, altura, proyeccion);

        // Rangos de búsqueda CON LÍMITES MÁS ESTRICTOS
        float[] eulerOffsetsX = new float[] { -3f, -1.5f, 0f, 1.5f, 3f };
        // Yaw has the widest range and the lightest penalty, so turns about the object's own up
        // axis are the cheapest correction. The first pass tries 5 × 9 × 5 = 225 candidates.
        float[] eulerOffsetsY = new float[] { -20f, -15f, -10f, -5f, 0f, 5f, 10f, 15f, 20f };
        float[] eulerOffsetsZ = new float[] { -4f, -2f, 0f, 2f, 4f };

        // Primera búsqueda: amplia pero con límites
        foreach (float xOffset in eulerOffsetsX)
        {
            foreach (float yOffset in eulerOffsetsY)
            {
                foreach (float zOffset in eulerOffsetsZ)
                {
                    // The offset multiplies on the right, so it rotates about the base rotation's
                    // own local axes.
                    Quaternion testRotation = baseRotation * Quaternion.Euler(xOffset, yOffset, zOffset);

                    // Verificar que la rotación sea razonable
                    if (ValidateGeometricConstraints(testRotation, centro, izquierda, derecha, altura, proyeccion))
                    {
                        float testError = CalculateRotationError(testRotation, centro, izquierda, derecha, altura, proyeccion);

                        // Penalizar rotaciones extremas en X y Z
                        float xPenalty = Mathf.Abs(xOffset) * 1.0f;
                        // Example: offsets (1.5, 10, -2) add 1.5 + 2.0 + 1.6 = 5.1, so such a
                        // candidate wins only if its unpenalized error is more than 5.1 below the
                        // current best.
                        float yPenalty = Mathf.Abs(yOffset) * 0.2f;
                        float zPenalty = Mathf.Abs(zOffset) * 0.8f;

                        testError += xPenalty + yPenalty + zPenalty;

                        if (testError < bestError)
                        {
                            bestError = testError;
                            bestRotation = testRotation;
                        }
                    }
                }
            }
        }

        // Segunda búsqueda: refinamiento fino con límites estrictos
        Vector3 bestEuler = (Quaternion.Inverse(baseRotation) * bestRotation).eulerAngles;

        // Normalizar ángulos
        if (bestEuler.x > 180) bestEuler.x -= 360;
        // These folds turn 0–360 angles into signed offsets (for example, 355 becomes -5), so the
        // refinement grid straddles the first-pass winner instead of jumping to the far side.
        if (bestEuler.y > 180) bestEuler.y -= 360;
        if (bestEuler.z > 180) bestEuler.z -= 360;

        // Roughly 5 × 21 × 6 candidates around the first-pass offsets; the exact count depends on
        // float rounding at each upper bound.
        for (float xOffset = bestEuler.x - 0.8f; xOffset <= bestEuler.x + 0.8f; xOffset += 0.4f)
        {
            for (float yOffset = bestEuler.y - 3f; yOffset <= bestEuler.y + 3f; yOffset += 0.3f)
            {
                for (float zOffset = bestEuler.z - 1f; zOffset <= bestEuler.z + 1f; zOffset += 0.4f)
                {
                    // Límites estrictos para el refinamiento
                    if (Mathf.Abs(xOffset) > 4f) continue;
                    // These bounds apply to the total offset from the base rotation, not to the
                    // step away from the first-pass winner.
                    if (Mathf.Abs(zOffset) > 5f) continue;
                    if (Mathf.Abs(yOffset) > 25f) continue;

                    Quaternion testRotation = baseRotation * Quaternion.Euler(xOffset, yOffset, zOffset);

                    if (ValidateGeometricConstraints(testRotation, centro, izquierda, derecha, altura, proyeccion))
                    {
                        float testError = CalculateRotationError(testRotation, centro, izquierda, derecha, altura, proyeccion);

                        // Penalizar cambios pequeños para mantener estabilidad
                        float smoothnessPenalty = (Mathf.Abs(xOffset) * 0.6f) + (Mathf.Abs(yOffset) * 0.1f) + (Mathf.Abs(zOffset) * 0.4f);

                        // The lighter penalty here is compared against a bestError that still
                        // carries the first-pass penalty. The first-pass winner, rescored here,
                        // would therefore itself come out lower.
                        testError += smoothnessPenalty;

                        if (testError < bestError)
                        {
                            bestError = testError;
                            bestRotation = testRotation;
                        }
                    }
                }
            }
        }

        // Returns the base rotation when no candidate passes validation and beats it.
        return bestRotation;
    }

    /// <summary>
    /// Valida restricciones geométricas específicas para mojarra
    /// </summary>
    bool ValidateGeometricConstraints(Quaternion rotation, Vector3 centro, Vector3 izquierda,
        Vector3 derecha, Vector3 altura, Vector3 proyeccion)
    {
        // RESTRICCIÓN 1: Eje Y del objeto debe estar "entre" los puntos forward y up
        Vector3 directionUp = (altura - centro).normalized;
        // Checks 1 and 2 use only the five points, not the rotation, so within one
        // CalculatePerspective call they pass or fail for every candidate alike.
        Vector3 directionForward = (centro - proyeccion).normalized;

        // El eje Y del objeto debe ser aproximadamente perpendicular a forward
        Vector3 objectUp = rotation * Vector3.up;
        float angleBetweenUpAndForward = Vector3.Angle(directionUp, directionForward);

        // Debe ser cercano a 90° (±30° en mojarra)
        if (Mathf.Abs(angleBetweenUpAndForward - 90f) > 30f)
            return false;

        // RESTRICCIÓN 2: Eje X del objeto debe ser perpendicular a forward y up
        Vector3 directionRight = (derecha - centro).normalized;
        Vector3 directionLeft = (izquierda - centro).normalized;

        // El eje X debe estar entre los vectores derecha e izquierda (±25° en mojarra)
        float angleBetweenLeftAndRight = Vector3.Angle(directionLeft, directionRight);
        // IZQ and DER must lie within 25° of opposite sides of CENTRO; for example, an angle of
        // 150° between them fails.
        if (Mathf.Abs(angleBetweenLeftAndRight - 180f) > 25f)
            return false;

        // RESTRICCIÓN 3: Verificar que el objeto no esté demasiado "invertido" (máximo 35° en mojarra)
        float rotationFromUp = Vector3.Angle(objectUp, Vector3.up);
        // Rejects candidates whose up axis is tilted more than 35° from world up. The base
        // rotation in OptimizeRotation is never passed through this check, so it can still be
        // returned.
        if (rotationFromUp > 35f)
            return false;

        // RESTRICCIÓN 4: Verificar direcciones ortogonales
        Vector3 objectRight = rotation * Vector3.right;
        Vector3 xAxisRef = (derecha - izquierda).normalized;
        // The absolute value accepts the right axis pointing either way along the IZQ–DER line;
        // 0.5 means within 60° of that line.
        float xAxisDot = Mathf.Abs(Vector3.Dot(objectRight, xAxisRef));

        // Como mínimo 50% alineado
        if (xAxisDot < 0.5f)
            return false;

        // RESTRICCIÓN 5: Verificar consistencia de las direcciones up y forward
        Vector3 objectForward = rotation * Vector3.forward;
        // 0.6 is the cosine of about 53°, so up and forward must each lie within that angle of the
        // marker directions, with the same sign.
        float upConsistency = Vector3.Dot(objectUp, directionUp);
        float forwardConsistency = Vector3.Dot(objectForward, directionForward);

        // Como mínimo 60% de consistencia
        if (upConsistency < 0.6f || forwardConsistency < 0.6f)
            return false;

        return true;
    }

    /// <summary>
    /// Calcula error ULTRA-ROBUSTO con mayor peso al eje X
    /// </summary>
    float CalculateRotationError(Quaternion rotation, Vector3 centro, Vector3 izquierda,
        Vector3 derecha, Vector3 altura, Vector3 proyeccion)
    {
        // Lower is better; perfect alignment of all three axes leaves only geometricError.
        Vector3 lateralDir = (derecha - izquierda).normalized;
        Vector3 directionToUp = (altura - centro).normalized;
        Vector3 directionToForward = (centro - proyeccion).normalized;

        // Obtener ejes del objeto rotado
        Vector3 objectRight = rotation * Vector3.right;
        Vector3 objectUp = rotation * Vector3.up;
        // xError uses an absolute dot, so right pointing toward IZQ scores as well as toward DER.
        // The Y and Z terms use signed dots and reach 2 when an axis is reversed.
        Vector3 objectForward = rotation * Vector3.forward;

        // ERROR 1: Eje X - MÁXIMO PESO
        float xError = 1f - Mathf.Abs(Vector3.Dot(objectRight, lateralDir));

        // ERROR 2: Eje Y - SECUNDARIO
        float yError = 1f - Vector3.Dot(objectUp, directionToUp);

        // ERROR 3: Eje Z - SECUNDARIO
        float zError = 1f - Vector3.Dot(objectForward, directionToForward);

        // ERROR 4: Restricción angular básica
        float angleUpToForward = Vector3.Angle(directionToUp, directionToForward);
        // geometricError depends only on the points, so it shifts every candidate's score equally
        // and never changes which one wins.
        float angleRightToLeft = Vector3.Angle((izquierda - centro).normalized, (derecha - centro).normalized);

        float geometricError = 0f;
        // Example: markers at 80° up-to-forward and 170° left-to-right add 10/90 × 0.2 + 10/180 ×
        // 0.5 ≈ 0.022 + 0.028 = 0.05.
        geometricError += Mathf.Abs(angleUpToForward - 90f) / 90f * 0.2f;
        geometricError += Mathf.Abs(angleRightToLeft - 180f) / 180f * 0.5f;

        // Error total ponderado
        return (xError * 1.5f) + (yError * 0.8f) + (zError * 1.0f) + geometricError;
    }

    void OnGUI()
    {
        if (!Application.isPlaying) return;

        // Dibujar puntos
        if (showPoints && cam != null)
        {
            // Markers are drawn from the same fields that dragging and the panel edit, so every
            // change shows on the next GUI pass.
            DrawScreenPoint(puntoCentro, "CENTRO", Color.yellow);
            DrawScreenPoint(puntoIzquierda, "IZQ", pointColor);
            DrawScreenPoint(puntoDerecha, "DER", pointColor);
            DrawScreenPoint(puntoAltura, "ALT", pointColor);
            DrawScreenPoint(puntoProyeccion, "PROY", pointColor);

            // Líneas guía
            DrawScreenLine(puntoCentro, puntoIzquierda);
            DrawScreenLine(puntoCentro, puntoDerecha);
            DrawScreenLine(puntoCentro, puntoAltura);
            DrawScreenLine(puntoCentro, puntoProyeccion);
        }

        // Panel de control
        GUILayout.BeginArea(new Rect(10, 10, 320, 500));

        GUILayout.Label("PERSPECTIVA FORZADA", GetBoldStyle());
        GUILayout.Space(10);

        GUILayout.Label($"GameObject: {(targetObject ? targetObject.name : "NO ASIGNADO")}",
            targetObject ? GUI.skin.label : GetErrorStyle());

        GUILayout.Space(5);
        GUILayout.Label("CONFIGURACIÓN:");
        showPoints = GUILayout.Toggle(showPoints, "Mostrar puntos");
        GUILayout.Label($"Tamaño: {pointSize:F0}");
        pointSize = GUILayout.HorizontalSlider(pointSize, 8f, 30f);

        GUILayout.Space(10);
        GUILayout.Label("DISTANCIAS (metros):", GetBoldStyle());

        distanciaIzquierda = DrawFloatField("Izquierda:", distanciaIzquierda);
        distanciaDerecha = DrawFloatField("Derecha:", distanciaDerecha);
        distanciaAltura = DrawFloatField("Altura:", distanciaAltura);
        distanciaProyeccion = DrawFloatField("Proyección:", distanciaProyeccion);

        GUILayout.Space(10);
        GUILayout.Label("POSICIONES (0-1):", GetBoldStyle());

        // Typed positions go through the same 0–1 clamp as dragged ones.
        puntoCentro = DrawVector2Field("Centro:", puntoCentro);
        puntoIzquierda = DrawVector2Field("Izquierda:", puntoIzquierda);
        puntoDerecha = DrawVector2Field("Derecha:", puntoDerecha);
        puntoAltura = DrawVector2Field("Altura:", puntoAltura);
        puntoProyeccion = DrawVector2Field("Proyección:", puntoProyeccion);

        GUILayout.Space(15);

        // backgroundColor is global GUI state, so it is reset right after the button to avoid
        // tinting the controls drawn below.
        GUI.backgroundColor = Color.green;
        if (GUILayout.Button("CALCULAR PERSPECTIVA", GUILayout.Height(35)))
        {
            // CalculatePerspective runs inside OnGUI, on the GUI event in which the button is
            // clicked.
            CalculatePerspective();
        }
        GUI.backgroundColor = Color.white;

        if (hasCalculated)
        {
            GUILayout.Space(10);
            GUILayout.Label("RESULTADOS:", GetBoldStyle());
            GUILayout.Label("Pos: " + calculatedPosition.ToString("F2"));
            GUILayout.Label("Rot: " + calculatedRotation.ToString("F1"));
            GUILayout.Label("Scale: " + calculatedScale.ToString("F2"));
        }

        GUILayout.Space(10);
        GUILayout.Label("INSTRUCCIONES:", GetBoldStyle());
        GUILayout.Label("• Arrastra los puntos rojos");
        GUILayout.Label("• El punto amarillo es el centro");
        GUILayout.Label("• Ajusta distancias en metros");

        GUILayout.EndArea();
    }

    void DrawScreenPoint(Vector2 screenPoint, string label, Color color)
    {
        // GUI coordinates put the origin at the top left, so y is flipped; for example, y = 0.7 on
        // a 1080 px screen draws at (1 - 0.7) × 1080 = 324 px from the top.
        Vector2 pixelPos = new Vector2(
            screenPoint.x * Screen.width,
            (1 - screenPoint.y) * Screen.height
        );

        GUI.color = color;
        float halfSize = pointSize / 2f;
        // A border radius of half the size with zero border width draws a filled circle of
        // diameter pointSize.
        GUI.DrawTexture(new Rect(pixelPos.x - halfSize, pixelPos.y - halfSize, pointSize, pointSize),
                       Texture2D.whiteTexture, ScaleMode.StretchToFill, true, 0, color, 0, halfSize);

        GUI.color = Color.white;
        GUI.Label(new Rect(pixelPos.x + halfSize + 5, pixelPos.y - 8, 60, 20), label);
    }

    void DrawScreenLine(Vector2 from, Vector2 to)
    {
        Vector2 fromPixel = new Vector2(from.x * Screen.width, (1 - from.y) * Screen.height);
        Vector2 toPixel = new Vector2(to.x * Screen.width, (1 - to.y) * Screen.height);

        // Multiplying a Color also scales its alpha, so the guides are drawn at half opacity as
        // well as half brightness.
        GUI.color = pointColor * 0.5f;

        // Dibujar línea punteada simple
        Vector2 dir = (toPixel - fromPixel).normalized;
        float distance = Vector2.Distance(fromPixel, toPixel);

        // Draws 2 px dots every 3 px; when both ends coincide the distance is 0 and nothing is
        // drawn.
        for (float i = 0; i < distance; i += 3f)
        {
            Vector2 point = fromPixel + dir * i;
            GUI.DrawTexture(new Rect(point.x - 1, point.y - 1, 2, 2), Texture2D.whiteTexture);
        }

        GUI.color = Color.white;
    }

    // Funciones auxiliares para la interfaz
    float DrawFloatField(string label, float value)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label, GUILayout.Width(80));
        string input = GUILayout.TextField(value.ToString("F2"));
        GUILayout.EndHorizontal();

        if (float.TryParse(input, out float result))
        {
            // Any parsed value below 0.1 is raised to 0.1, which keeps the distances, including
            // distanciaProyeccion, positive; text that does not parse keeps the old value.
            return Mathf.Max(0.1f, result); // Mínimo 10cm
        }
        return value;
    }

    Vector2 DrawVector2Field(string label, Vector2 value)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label, GUILayout.Width(80));
        string inputX = GUILayout.TextField(value.x.ToString("F2"), GUILayout.Width(50));
        string inputY = GUILayout.TextField(value.y.ToString("F2"), GUILayout.Width(50));
        GUILayout.EndHorizontal();

        float x = value.x, y = value.y;
        // Each axis is parsed separately, so a bad entry in one field leaves only that coordinate
        // unchanged.
        if (float.TryParse(inputX, out float resultX)) x = Mathf.Clamp01(resultX);
        if (float.TryParse(inputY, out float resultY)) y = Mathf.Clamp01(resultY);

        return new Vector2(x, y);
    }

    GUIStyle GetBoldStyle()
    {
        // Builds a new style on every call from the current skin's label style.
        return new GUIStyle(GUI.skin.label) { fontStyle = FontStyle.Bold, normal = { textColor = Color.white } };
    }

    GUIStyle GetErrorStyle()
    {
        return new GUIStyle(GUI.skin.label) { normal = { textColor = Color.red } };
    }
}
