/*
 * A serializable rule that compares a variable, found by its name, against a value with a match
 * kind.
 */
using System;

[Serializable()]
public class VarMatching{
    public string name;
    public VarMatchEnum match;
    public float value;

    public VarMatching (string _name, VarMatchEnum _match, float _value){
        this.name = _name;
        this.match = _match;
        this.value = _value; 
    }
}
