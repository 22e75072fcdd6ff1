/*
 * Holds one saved construction as parallel per-block arrays of part name, device id, local
 * position and Euler rotation, and limits BinaryFormatter loading to that one type.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class machine{
	public int obj_count;
	public string[] object_tupe;
    public string[] device_id;
    public float[] obj_pos_x;
	public float[] obj_pos_y;
	public float[] obj_pos_z;
	public float[] obj_rot_x;
	public float[] obj_rot_y;
	public float[] obj_rot_z;

}

public sealed class MachineBinder : SerializationBinder {
	public override System.Type BindToType(string assemblyName, string typeName){
		if(typeName == typeof(machine).FullName){
			return typeof(machine);
		}
		// Any other type named in the stream stops deserialization with this exception.
		throw new SerializationException("Unexpected type in save file: " + typeName);
	}
}
