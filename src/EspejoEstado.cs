/*
 * Carries two public values, indice and espejoYAplicado, with no behaviour.
 */
using UnityEngine;

using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class EspejoEstado : MonoBehaviour
{
  public int indice;
  public float espejoYAplicado;
}
