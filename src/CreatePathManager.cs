using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Holds one command list for undo and redo of path edits. Each edit call does nothing unless a
/// path is selected.
/// </summary>
public class CreatePathManager : Singleton<CreatePathManager> {
    
    bool _IsPathSelected;
    List<string> capasConMascara =  new List<string>();

    public CreatePathState State;

    public string myGlobalVar = "whatever";

	public bool IsPathSelected 
	{
		get {
			return _IsPathSelected;
		}
		// Controls are toggled only on the path used by the last edit. Before any edit _cp is null
		// and only the flag changes.
		set {
			if(!value && _cp != null){
				_cp.disableControls();
			}
			if(value && _cp != null){
				_cp.enableControls();
			}
			_IsPathSelected = value;
		}
	}

    List<Command> Commands = new List<Command>();
    protected CreatePathManager () {}

    CreatePath _cp;
    /// <summary>
    /// Index of the last applied command in Commands; -1 when none is applied.
    /// </summary>
    int _lastCommad = -1;

    public void AddNode(CreatePath cp)
    {
        if (!IsPathSelected)
            return;

        Debug.Log("AddNode");

        AddNodeCommand command = new AddNodeCommand(cp);
        // The path is remembered so that later Show, Hide and mask calls act on the path edited
        // last.
        _cp = cp;
        command.Execute();

        // A new edit drops the undone commands after the index, so right after an edit Redo finds
        // nothing beyond it and Undo never undoes them again.
        Commands.RemoveRange(_lastCommad + 1, Commands.Count - _lastCommad - 1);
        Commands.Add(command);
        _lastCommad = Commands.Count - 1;
    }

    public void SelectPreviousNode(CreatePath cp)
    {
        if (!IsPathSelected)
            return;

        SelectPreviousNodeCommand command = new SelectPreviousNodeCommand(cp);
        _cp = cp;
        command.Execute();

        Commands.RemoveRange(_lastCommad + 1, Commands.Count - _lastCommad - 1);
        Commands.Add(command);
        _lastCommad = Commands.Count - 1;
    }

    public void SelectNextNode(CreatePath cp)
    {
        if (!IsPathSelected)
            return;

        SelectNextNodeCommand command = new SelectNextNodeCommand(cp);
        _cp = cp;
        command.Execute();

        Commands.RemoveRange(_lastCommad + 1, Commands.Count - _lastCommad - 1);
        Commands.Add(command);
        _lastCommad = Commands.Count - 1;
    }

    public void DeleteNode(CreatePath cp)
    {
        if (!IsPathSelected)
            return;

        DeleteNodeCommand command = new DeleteNodeCommand(cp);
        _cp = cp;
        command.Execute();

        Commands.RemoveRange(_lastCommad + 1, Commands.Count - _lastCommad - 1);
        Commands.Add(command);
        _lastCommad = Commands.Count - 1;
    }
    

    public void MoveNode(CreatePath cp)
    {
        if (!IsPathSelected)
            return;

        MoveNodeCommand command = new MoveNodeCommand(cp);
        _cp = cp;
        command.Execute();

        Commands.RemoveRange(_lastCommad + 1, Commands.Count - _lastCommad - 1);
        Commands.Add(command);
        _lastCommad = Commands.Count - 1;
    }

    /// <summary>
    /// With three commands, Undo undoes 2, then 1, then 0, then stops at -1. An empty list leaves
    /// the index at -1.
    /// </summary>
    public void Undo()
    {
        if (_lastCommad < 0)
            return;

        if (_lastCommad >= 0)
            Commands[_lastCommad--].Undo();
    }

    /// <summary>
    /// Pre-increment applies the command after the current one. With three commands at index -1,
    /// Redo applies 0, 1 and then 2.
    /// </summary>
    public void Redo()
    {
        if (_lastCommad+1 < Commands.Count)
            Commands[++_lastCommad].Redo();
    }

    /// <summary>
    /// Sets the field directly so the setter does not toggle controls a second time.
    /// </summary>
    internal void HideControls()
    {
        if(_cp != null){
               _cp.disableControls();
        }
        _IsPathSelected = false;
    }

    /// <summary>
    /// Needs an earlier edit to have set _cp.
    /// </summary>
    internal void ShowControls()
    {
        _cp.enableControls();
        _IsPathSelected = true;
    }

    /// <summary>
    /// The first call for a layer name only records it. A repeated name shows the controls and the
    /// object of the path edited last, which needs _cp to be set by then.
    /// </summary>
    internal void AddLayerAsMask(string capaActiva){
        Debug.Log("AddLayerAsMask " + capaActiva);
        if(!capasConMascara.Contains(capaActiva)){
            capasConMascara.Add(capaActiva);
        }else{
           Debug.Log("show mask " + capaActiva);

           Debug.Log("_cp " + _cp);
           _cp.enableControls();
           _cp.gameObject.SetActive(true);
        }
    }
}
