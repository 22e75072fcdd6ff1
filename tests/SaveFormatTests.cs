/*
 * Writes a machine with a plain BinaryFormatter and reads it back with MachineBinder set as the
 * binder: the machine's arrays come back intact, while a serialized System.Version is refused with
 * a SerializationException.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class SaveFormatTests
{
	[Fact]
	public void MachineBinderReadsAMachineAndRefusesAnyOtherType()
	{
		var saved = new machine { obj_count = 1, object_tupe = new[] { "wood" }, device_id = new[] { "d" },
			obj_pos_x = new[] { 1f }, obj_pos_y = new[] { 2f }, obj_pos_z = new[] { 3f },
			obj_rot_x = new[] { 0f }, obj_rot_y = new[] { 90f }, obj_rot_z = new[] { 0f } };
		var stream = new MemoryStream();
		new BinaryFormatter().Serialize(stream, saved);
		stream.Position = 0;
		// Only the reading formatter uses MachineBinder, so the refusal happens when the type is
		// bound during reading.
		var loaded = (machine)new BinaryFormatter { Binder = new MachineBinder() }.Deserialize(stream);
		Assert.Equal("wood", loaded.object_tupe[0]);
		Assert.Equal(90f, loaded.obj_rot_y[0]);

		var other = new MemoryStream();
		new BinaryFormatter().Serialize(other, new Version(1, 2));
		other.Position = 0;
		Assert.Throws<SerializationException>(() => new BinaryFormatter { Binder = new MachineBinder() }.Deserialize(other));
	}
}
