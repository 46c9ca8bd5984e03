/*
 * UI handlers that forward undo, redo, mode changes and node edits to the CreatePathManager
 * singleton. The target path is found on each call from the layer name stored under PlayerPrefs
 * key "capa": the GameObject with that name must have a first child named poly or piso that
 * carries CreatePath. Pressing the button of the move mode that is already active adds a node
 * instead of switching modes.
 */
using UnityEngine;

public class UndoUIController : MonoBehaviour {

    private void Start()
    {
        // Because the manager starts in MoveXZ, the first MoveXZ press adds a node.
        Singleton<CreatePathManager>.Instance.State =  CreatePathState.MoveXZ;
       
    }

    public void Undo()
    {
        Debug.Log("Undo");
        Singleton<CreatePathManager>.Instance.Undo();
    }

    public void Redo()
    {
        Debug.Log("Redo");
        Singleton<CreatePathManager>.Instance.Redo();
    }

    public void MoveXZ()
    {
        // The first press switches the mode; a second press in the same mode adds a node.
        if(Singleton<CreatePathManager>.Instance.State == CreatePathState.MoveXZ){
            AddNode();
        }else{
              Singleton<CreatePathManager>.Instance.State =  CreatePathState.MoveXZ;
        }
    }

    public void MoveXY()
    {
            Debug.Log("MoveXY");
        if(Singleton<CreatePathManager>.Instance.State == CreatePathState.MoveXY){
            AddNode();
        }else{
              Singleton<CreatePathManager>.Instance.State =  CreatePathState.MoveXY;
        }
    }
    public void Rot()
    {

        // Rot and Escala only set the state and never add a node.
        Singleton<CreatePathManager>.Instance.State =  CreatePathState.Rot;
    }
     public void Escala()
    {

        Singleton<CreatePathManager>.Instance.State =  CreatePathState.Escala;
    }
  

    public void PrevNode()
    {
         Singleton<CreatePathManager>.Instance.SelectPreviousNode(CP());
    }

    public void NextNode()
    {
        Singleton<CreatePathManager>.Instance.SelectNextNode(CP());
    }

    public void Delete()
    {
        Singleton<CreatePathManager>.Instance.DeleteNode(CP());
    }
   
   public void AddNode()
    {
           

          var namecapa = PlayerPrefs.GetString("capa");

          Debug.Log("capa nodo:" + namecapa);

          Debug.Log("poly capa:" + namecapa);

          GameObject capa =  GameObject.Find(namecapa);
          
          Transform cap =  capa.transform.GetChild(0);

           // When the child has neither name, AddNode only logs, whereas CP throws, so PrevNode,
           // NextNode and Delete raise an exception in that case.
           if(cap.name == "poly" || cap.name == "piso"){  
               CreatePath cp  = cap.GetComponent<CreatePath>();
                Singleton<CreatePathManager>.Instance.AddNode(cp);
           }else{
               Debug.Log("not found");
           }
    }

    CreatePath CP(){
         // Looks up the layer again on every call.
         Transform cap =  GameObject.Find(PlayerPrefs.GetString("capa")).transform.GetChild(0);
         if(cap.name == "poly" || cap.name == "piso"){
             return cap.GetComponent<CreatePath>();
         }else{
              throw new System.Exception("not found");
         }
    }
}
