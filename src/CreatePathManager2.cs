/*
 * Routes path edits to command objects and keeps them in a linear undo history whose index marks
 * the last applied command. Each edit method ignores calls while no path is selected. Otherwise it
 * builds a command for the given CreatePath, remembers that path, executes the command and appends
 * it to the history. The remembered path is the one whose controls the selection flag,
 * HideControls and ShowControls switch on and off. A path must pass through an edit call before
 * ShowControls or a repeated AddLayerAsMask call, because only the edit methods set it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatePathManager2 : Singleton<CreatePathManager2> {
    
    /// <summary>
    /// Backing field for IsPathSelected; HideControls and ShowControls write it directly, so they
    /// skip the setter.
    /// </summary>
    bool _IsPathSelected;
    /// <summary>
    /// Layer names, each recorded once by AddLayerAsMask.
    /// </summary>
    List<string> capasConMascara =  new List<string>();

    public CreatePathState State;

    public string myGlobalVar = "whatever";


	public bool IsPathSelected 
	{
		get {
			return _IsPathSelected;
		}
		// Before any edit call _cp is null, so setting the flag then changes only the flag and
		// touches no controls.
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

    /// <summary>
    /// Entries 0 to _lastCommad are applied; entries after it were undone and are what Redo
    /// replays.
    /// </summary>
    List<Command> Commands = new List<Command>();
    protected CreatePathManager2 () {}

    /// <summary>
    /// Path from the most recent edit call; only the edit methods assign it, and only after the
    /// selection check passes.
    /// </summary>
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

        // The command is built before Execute, so its constructor sees the path as it was before
        // the edit.
        AddNodeCommand command = new AddNodeCommand(cp);
        _cp = cp;
        command.Execute();

        // The undone commands after the index go, so right after an edit Redo finds nothing and
        // Undo never undoes them again.
        Commands.RemoveRange(_lastCommad + 1, Commands.Count - _lastCommad - 1);
        // Example: three commands, then two Undo calls leave the index at 0; RemoveRange(1, 2)
        // drops entries 1 and 2, the new command lands at 1, and the index becomes 1.
        Commands.Add(command);
        _lastCommad = Commands.Count - 1;
    }

    public void SelectPreviousNode(CreatePath cp)
    {
        if (!IsPathSelected)
            return;

        // Selection changes are recorded too, so Undo also steps the selected node back.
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
        // MoveNodeCommand.Execute does nothing; the node has already moved, and the command only
        // keeps the old and new positions for Undo and Redo.
        command.Execute();

        Commands.RemoveRange(_lastCommad + 1, Commands.Count - _lastCommad - 1);
        Commands.Add(command);
        _lastCommad = Commands.Count - 1;
    }

    /// <summary>
    /// With three commands Undo undoes 2, 1 and 0, then stops at -1. An empty list also sits at -1.
    /// </summary>
    public void Undo()
    {
        if (_lastCommad < 0)
            return;

        // The guard above leaves this check always true; the post-decrement undoes the current
        // command and then lowers the index.
        if (_lastCommad >= 0)
            Commands[_lastCommad--].Undo();
    }

    /// <summary>
    /// Applies the command after the current one. From index -1 with three commands, Redo runs 0, 1
    /// and then 2.
    /// </summary>
    public void Redo()
    {
        if (_lastCommad+1 < Commands.Count)
            Commands[++_lastCommad].Redo();
    }

    /// <summary>
    /// Works with no remembered path, and clears the flag either way.
    /// </summary>
    internal void HideControls()
    {
        if(_cp != null){
               _cp.disableControls();
        }
        _IsPathSelected = false;
    }

    /// <summary>
    /// Needs an earlier edit call, since _cp stays unset until then.
    /// </summary>
    internal void ShowControls()
    {
        _cp.enableControls();
        _IsPathSelected = true;
    }

    /// <summary>
    /// The first call for a name only records it; a repeat call re-enables the controls of the
    /// remembered path and activates its GameObject.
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
