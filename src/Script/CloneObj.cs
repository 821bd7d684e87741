/*
 * Deep-copies a value through a BinaryFormatter round trip in memory; every type in the object
 * graph must be serializable.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;


public class CloneObj
{
    public static T CloneObject<T> ( T source )
    {
		using ( MemoryStream stream = new MemoryStream() )
		{
			BinaryFormatter formatter = new BinaryFormatter ();
			formatter.Serialize ( stream, source );
			stream.Position   = 0;
			return ( (T)formatter.Deserialize ( stream ) );
		}
    }
}
