/*
 * A serializable rule that applies an action with a numeric value to a variable, found by its
 * name.
 */
using System;

[Serializable()]
public class VarAction{
    public string name;
    public VarActionEnum action;
    public float value;

    public VarAction (string _name, VarActionEnum _action, float _value){
        this.name = _name;
        this.action = _action;
        this.value = _value; 
    }
}
