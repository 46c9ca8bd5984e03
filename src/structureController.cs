/*
 * Builds and edits solar-installation frames (porticos) in a Unity scene. crearEstructura reads
 * alto and proyeccion from the two input fields and replaces the active layer's object with a new
 * parent. Under that parent it assembles two uprights, a beam and a tensor from Resources prefabs,
 * scaled against the prefab defaults. duplicatePortico clones the current upright pair and can add
 * bracing bars between the original and the copy; Update then watches the Accionador's control
 * mode and ends the duplication once it leaves MOVER_2D. ultimoPoste is shared state used by the
 * delete, show and switch methods and by the two buttons whose visibility follows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class structureController : MonoBehaviour
  {
    public InputField alto;
    public InputField proyeccion;
    // este codigo permite crear todos las estructuras que se venden en una instalacion solar
    public GameObject accionador;
    public GameObject botonCrearPoste;
    public GameObject botonEliminarPoste;

    public GameObject sistemaReferencia;
    /// <summary>
    /// True from duplicatePortico until Update sees the control mode change away from MOVER_2D.
    /// </summary>
    private bool duplicandoPortico = false;
    /// <summary>
    /// Applied to every part through chageProfile at the end of crearEstructura; setGrosor alone
    /// does not reapply it.
    /// </summary>
    public string grosor = "127x127";
    /// <summary>
    /// "completo" keeps the first three children of poste1, and any other value removes them. A
    /// value containing "tensor" shows the tensor and hides the second upright.
    /// </summary>
    public string tipo = "completo"; //tipo de portico si es completo, tipo K etc....

    /// <summary>
    /// Held only while a duplication is in progress; Update clears their start and end and drops
    /// these references.
    /// </summary>
    private Structure arriostramiento1, arriostramiento2;/*piezas que permiten arriostrar el portico*/
    /// <summary>
    /// Always holds a second upright (poste2), never poste1. It becomes null when a duplication
    /// ends, after which deleteUpright and showUpright do nothing.
    /// </summary>
    private GameObject ultimoPoste; //este objeto nos permite saber alguna vez se creo algun portico para realizar ciertas actividades; 
    //metodo que crea una estructura y la establece en el lugar correcto
    public void crearEstructura()
      {
        // Collapses this object's scale to zero so it is no longer visible once the frame is
        // built.
        this.transform.localScale = new Vector3(0, 0, 0);
        GameObject puntoPartida = GameObject.Find("punto_partida");
        GameObject sistemaReferencia = GameObject.Find("sistema_referencia");

        accionador = GameObject.Find("Accionador");
        string capa = accionador.GetComponent<UserRotateTouch>().capaActiva;
        Destroy(GameObject.Find(capa));
        GameObject padre = new GameObject(capa);
        padre.transform.position = puntoPartida.transform.position;
        padre.transform.rotation = puntoPartida.transform.rotation;
        // The new parent starts at scale one, so this copies the reference system's scale
        // component by component.
        padre.transform.localScale = new Vector3(padre.transform.localScale.x * sistemaReferencia.transform.localScale.x, padre.transform.localScale.y * sistemaReferencia.transform.localScale.y, padre.transform.localScale.z * sistemaReferencia.transform.localScale.z);
        padre.AddComponent<NoDestruir>();
        padre.tag = "Player";
        GameObject poste1 = Instantiate(Resources.Load("Prefab/upright"), padre.transform) as GameObject;
        poste1.GetComponent<Structure>().kind = tipo;

        // float.Parse throws on empty or non-numeric text. The prefab's Y scale is multiplied by
        // alto/2000, so 2000 leaves it unchanged and 3000 makes it 1.5 times taller.
        float alto = float.Parse(this.alto.text);
        float proyeccion = float.Parse(this.proyeccion.text);
        poste1.GetComponent<Structure>().height = alto;
        poste1.GetComponent<Structure>().projection = proyeccion;
        poste1.transform.localScale = new Vector3(poste1.transform.localScale.x, (poste1.transform.localScale.y * (alto / 2000)), poste1.transform.localScale.z);
        // The beam hangs from poste1's n3 node, so it sits under poste1 and inherits its height
        // scaling.
        GameObject beam = Instantiate(Resources.Load("Prefab/beam"), poste1.GetComponent<Structure>().n3.transform) as GameObject;
        poste1.GetComponent<Structure>().beam = beam.GetComponent<Structure>();
        beam.GetComponent<Structure>().kind = "beam";
        beam.transform.Translate(new Vector3(0, -0.05f, 0));
        // Y grows with proyeccion/1000, for example 4500 gives 4.5. Z is multiplied by 2000/alto,
        // the inverse of poste1's height factor, so alto 4000 halves it.
        beam.transform.localScale = new Vector3(beam.transform.localScale.x, (beam.transform.localScale.y * (proyeccion / 1000)), beam.transform.localScale.z * (1.0f / (alto / 2000.0f)));
        // As a child of poste1, poste2 inherits its scale. It is pushed along its own -Z by the
        // projection in thousandths, times the reference Z scale.
        GameObject poste2 = Instantiate(Resources.Load("Prefab/upright"), poste1.transform) as GameObject;
        poste2.GetComponent<Structure>().kind = "second";
        poste2.transform.Translate(new Vector3(0, 0, -(proyeccion / 1000) * sistemaReferencia.transform.localScale.z), Space.Self);
        poste2.GetComponent<Structure>().beam = beam.GetComponent<Structure>();
        if (tipo != "completo")
          {
            // Destroy is deferred to the end of the frame, so indices 0, 1 and 2 still point at
            // three different original children during this call.
            Destroy(poste1.transform.GetChild(0).gameObject);
            Destroy(poste1.transform.GetChild(1).gameObject);
            Destroy(poste1.transform.GetChild(2).gameObject);
          }
        string nombre = "tensorsencillo";
        // Only projections strictly above 4000 use the double tensor; exactly 4000 keeps the
        // single one.
        if (proyeccion > 4000.0f)
          {
            nombre = "tensordoble";
          }
        GameObject tensor = Instantiate(Resources.Load("Prefab/" + nombre), poste1.GetComponent<Structure>().n3.transform) as GameObject;
        tensor.transform.localScale = new Vector3(tensor.transform.localScale.x, tensor.transform.localScale.y, tensor.transform.localScale.z * (1.0f / (alto / 2000.0f)));
        // Below 5000 the tensor's Y shrinks in proportion, for example 2500 halves it; 5000 and
        // above keep the prefab length.
        if (proyeccion < 5000.0f) //ajustando el tamaño del tensor
          {
            tensor.transform.localScale = new Vector3(tensor.transform.localScale.x, tensor.transform.localScale.y * (proyeccion / 5000.0f), tensor.transform.localScale.z);
          }

        poste2.GetComponent<Structure>().poste2 = poste1.GetComponent<Structure>();
        poste1.GetComponent<Structure>().tensor = tensor;

        // Uses Contains, so any tipo with "tensor" anywhere in it counts.
        if (!tipo.Contains("tensor")) //los tipos de programacion que cuentan con este tensor
          {
            tensor.SetActive(false);
          }
        else //si ya cuenta con un tensor, no se necesita el poste posterior
          {
            poste2.GetComponent<Structure>().mostrarEstructura(false);
          }
        poste1.GetComponent<Structure>().poste2 = poste2.GetComponent<Structure>();
        // modeloObjeto must be set before chageProfile, which finds the parts through
        // modeloObjeto's root.
        accionador.GetComponent<UserRotateTouch>().modeloObjeto = padre;
        accionador.GetComponent<UserRotateTouch>().setProducto();
        chageProfile(grosor);
        // Deselects the previous upright so only the new second upright is marked selected.
        if (ultimoPoste != null)
          {
            ultimoPoste.GetComponent<Structure>().selectedStructre = false;
          }
        ultimoPoste = poste2;
        ultimoPoste.GetComponent<Structure>().selectedStructre = true;
        // Exactly one button is shown: delete while the upright is visible, create while it is
        // hidden.
        botonEliminarPoste.SetActive(ultimoPoste.GetComponent<Structure>().isShowingEstructura());
        botonCrearPoste.SetActive(!ultimoPoste.GetComponent<Structure>().isShowingEstructura());
        accionador.GetComponent<UserRotateTouch>().cambiarEstado(CONTROLS.NULACCION_3D);
        this.GetComponent<ButonColor>().CambiarColor("MOVER 3D");
      }
    /// <summary>
    /// Only acts when the active layer has a Structure under it. The sign of the x difference
    /// between the layer's first two children picks the turn: z1 0.5 and z2 2 give dz -1, so a -90
    /// degree turn.
    /// </summary>
    public void positionReferencia()//metodo que va a intentar ubicar la referencia correctamente en la capa
      {
        GameObject capa = GameObject.Find(accionador.GetComponent<UserRotateTouch>().capaActiva);
        Structure poste1 = capa.GetComponentInChildren<Structure>();
        if (poste1 != null)
          {
            Debug.Log(capa.transform.GetChild(1).name);
            Transform hijo1 = capa.transform.GetChild(0); //hijo hacia donde aumenta z
            Transform hijo2 = capa.transform.GetChild(1);
            float z1 = hijo1.localPosition.x;
            float z2 = hijo2.localPosition.x;
            Vector3 posicion1 = poste1.gameObject.transform.parent.transform.position;
            Vector3 posicion2 = poste1.gameObject.transform.GetChild(poste1.gameObject.transform.childCount - 1).transform.position;
            GameObject hijoLejano = capa.transform.GetChild(1).gameObject;

            Debug.Log("z1" + hijo1.name);
            Debug.Log("z1" + z1);
            Debug.Log("z2" + hijo2.name);
            Debug.Log("z2" + z2);
            float dz = z1 - z2;
            sistemaReferencia.transform.position = capa.transform.position;
            sistemaReferencia.transform.rotation = capa.transform.rotation;
            dz /= Mathf.Abs(dz);
            // Moves the reference back half the projection along local Z: projection 3000 at scale
            // 1 gives -1.5.
            sistemaReferencia.transform.Translate(new Vector3(0, 0, (-poste1.projection / 1000) / 2 * sistemaReferencia.transform.localScale.x), Space.Self);
            sistemaReferencia.transform.Rotate(new Vector3(0, 90 * dz, 0), Space.Self);
            sistemaReferencia.transform.GetChild(0).transform.localScale = new Vector3(100, 100, 100);
            sistemaReferencia.transform.GetChild(1).transform.localScale = Vector3.one;
            Debug.Log(poste1.height / 1000);
            // Height minus 200, in thousandths: a height of 2000 gives 1.8.
            accionador.GetComponent<UserRotateTouch>().overrideHeight = (poste1.height - 200) / 1000;
            // After placing the reference, the Accionador moves on to the next free layer, named
            // with the "capa" prefix, and that layer is coloured.
            string siguienteCapa = accionador.GetComponent<UserRotateTouch>().siguienteCapaLibre();
            accionador.GetComponent<UserRotateTouch>().cambiarCapa("capa" + siguienteCapa);
            accionador.GetComponent<ButonColor>().ColorCapa(siguienteCapa);
          }
      }

    /// <summary>
    /// modeloObjeto may be the upright itself or an ancestor; in the latter case the first
    /// Structure found beneath it is cloned.
    /// </summary>
    public void duplicatePortico(bool arriostramiento)
      {
        GameObject modelo = accionador.GetComponent<UserRotateTouch>().modeloObjeto;
        GameObject posteOriginal = null;
        if (modelo.GetComponent<Structure>() != null)
          {
            posteOriginal = modelo;
          }
        else
          {
            posteOriginal = modelo.GetComponentInChildren<Structure>().gameObject;
          }
        // Instantiate remaps references inside the cloned hierarchy, so the copy's poste2 points
        // at the copy's own second upright, not the original's.
        GameObject poste = GameObject.Instantiate(posteOriginal, modelo.transform.root);
        poste.transform.Translate(new Vector3(-1, 0, 0));
        accionador.GetComponent<UserRotateTouch>().modeloObjeto = poste;
        // Entering MOVER_2D lets the user drag the copy; leaving this mode is what Update waits
        // for.
        accionador.GetComponent<UserRotateTouch>().controlRotacion = CONTROLS.MOVER_2D;
        duplicandoPortico = true;
        if (arriostramiento) //duplicado de un arriostramiento completo
          {
            GameObject barraA = Instantiate(Resources.Load("Prefab/beam"), modelo.transform.root) as GameObject;
            barraA.GetComponent<Structure>().setProfile(posteOriginal.GetComponentInChildren<Structure>().profile);
            barraA.GetComponent<Structure>().kind = "arriostra";
            arriostramiento1 = barraA.GetComponent<Structure>();
            Structure poste2Original = posteOriginal.GetComponent<Structure>().poste2;
            Structure poste2Copia = poste.GetComponent<Structure>().poste2;
            // Bar A runs from the original second upright's n2 to the copy's second upright's n4.
            barraA.GetComponent<Structure>().start = poste2Original.n2;
            barraA.GetComponent<Structure>().end = poste2Copia.n4;
            // kind comes from tipo at build time, so only "completo" frames get the second
            // diagonal, from the first upright's n2 to the copy's n4.
            if (posteOriginal.GetComponent<Structure>().kind == "completo")
              {
                GameObject barraB = Instantiate(Resources.Load("Prefab/beam"), modelo.transform.root) as GameObject;
                barraB.GetComponent<Structure>().setProfile(posteOriginal.GetComponentInChildren<Structure>().profile);
                barraB.GetComponent<Structure>().start = posteOriginal.GetComponent<Structure>().n2;
                barraB.GetComponent<Structure>().end = poste.GetComponent<Structure>().n4;
                barraB.GetComponent<Structure>().kind = "arriostra";
                arriostramiento2 = barraB.GetComponent<Structure>();
              }
          }
        if (ultimoPoste != null)
          {
            ultimoPoste.GetComponent<Structure>().selectedStructre = false;
          }
        // After duplicating, the selection moves to the copy's second upright.
        ultimoPoste = poste.GetComponent<Structure>().poste2.gameObject;
        ultimoPoste.GetComponent<Structure>().selectedStructre = true;
      }
    /// <summary>
    /// Hides the selected upright rather than destroying it, and syncs the two buttons.
    /// </summary>
    public void deleteUpright()
      {
        if (ultimoPoste != null)
          {
            ultimoPoste.GetComponent<Structure>().mostrarEstructura(false);
            botonEliminarPoste.SetActive(ultimoPoste.GetComponent<Structure>().isShowingEstructura());
            botonCrearPoste.SetActive(!ultimoPoste.GetComponent<Structure>().isShowingEstructura());
          }
      }
    public void switchUpright()
      {
        // ultimoPoste is a second upright, so its poste2 is the first upright, which is the one
        // that holds the tensor.
        GameObject tensorActual = ultimoPoste.GetComponent<Structure>().poste2.GetComponent<Structure>().tensor;
        tensorActual.SetActive(!tensorActual.activeSelf);
      }
    public void showUpright()
      {
        if (ultimoPoste != null)
          {
            ultimoPoste.GetComponent<Structure>().mostrarEstructura(true);
            botonEliminarPoste.SetActive(ultimoPoste.GetComponent<Structure>().isShowingEstructura());
            botonCrearPoste.SetActive(!ultimoPoste.GetComponent<Structure>().isShowingEstructura());
          }
      }
    
    // Update is called once per frame
    void Update()
      {
        // Polled every frame; the duplication ends on the first frame the control mode differs
        // from MOVER_2D.
        if (duplicandoPortico)
          {
            if (accionador.GetComponent<UserRotateTouch>().controlRotacion != CONTROLS.MOVER_2D)
              {
                duplicandoPortico = false;
                // Resets the model to the whole product's root so later operations act on the full
                // structure.
                accionador.GetComponent<UserRotateTouch>().modeloObjeto = accionador.GetComponent<UserRotateTouch>().modeloObjeto.transform.root.gameObject;
                if (arriostramiento1 != null)
                  {
                    // The bracing bars stay in the scene; only their links to the uprights are
                    // cleared.
                    arriostramiento1.start = null;
                    arriostramiento1.end = null;
                    arriostramiento1 = null;
                  }
                if (arriostramiento2 != null)
                  {
                    arriostramiento2.start = null;
                    arriostramiento2.end = null;
                    arriostramiento2 = null;
                  }
                ultimoPoste = null;
              }
          }
      }
    /// <summary>
    /// Only stores the value; it takes effect at the next crearEstructura.
    /// </summary>
    public void setGrosor(string g)
      {
        grosor = g;
      }
    public void setTipo(string t)
      {
        tipo = t;

      }
    /// <summary>
    /// Looks up Accionador again by name and sets the profile on every Structure under
    /// modeloObjeto's root. GetComponentsInChildren without arguments skips inactive objects.
    /// </summary>
    public void chageProfile(string profile)
      {
        GameObject producto = GameObject.Find("Accionador").GetComponent<UserRotateTouch>().modeloObjeto.transform.root.gameObject;
        Structure[] partes = producto.GetComponentsInChildren<Structure>();
        foreach (Structure part in partes)
          {
            part.setProfile(profile);
          }
      }
  }
