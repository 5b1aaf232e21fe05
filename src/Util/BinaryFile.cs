/*
 * Saves and loads objects with .NET binary serialization, either as files on disk or from the
 * bytes of Unity TextAssets. Save writes a whole object graph to a file. TempFileLoad reads such a
 * file back as T, with a binder that admits only T and enum types. Deserialize and TempRsourceLoad
 * read from in-memory bytes without that binder. Each call builds its own formatter and stream, so
 * calls share no state.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.Xml.Serialization;

namespace Util
{
	public class BinaryFile
	{
		/// <summary>
		/// Returns default(T) when the file does not exist; errors from reading or from the cast to
		/// T are not caught and reach the caller.
		/// </summary>
		public static T TempFileLoad<T>(string path)
		{
			Debug.Log ("TFile-1" + path);
			BinaryFormatter bf = new BinaryFormatter();
			
			if(bf == null) return default(T);
			// A file others can write is read back only as the type it was saved as.
			bf.Binder = new SavedTypeBinder(typeof(T));
			Debug.Log ("TFile-2" + path);
			if( !File.Exists(path) ) return default(T);
			Debug.Log ("TFile-3" + path);
			FileStream fs = File.Open(path, FileMode.Open );
			
			if(fs == null ) {
				Debug.LogWarning("Could not create stream: " + path);
				return default(T);
			}
			Debug.Log ("TFile-4" + path);
			object result = bf.Deserialize(fs);
			Debug.Log ("TFile-5" + path);
			fs.Close();
			
			return (T)result;
		}
		
		public static bool Save(string Pathname, object InObj)
		{
		    BinaryFormatter bf = new BinaryFormatter();
		    
		    if(bf == null) 
		    {
		        Debug.LogError("Could not create Serializer: " + InObj.GetType() );
		        return false;
		    }
		    
		    // File.Create truncates an existing file, so a save replaces whatever the path held
		    // before.
		    FileStream fs = File.Create(Pathname);
		    
		    if(fs == null )
		    {
		        Debug.LogError("Could not create stream: " + Pathname );
		        return false;
		    }
		    
		    bf.Serialize(fs, InObj);
		    fs.Close();
		    
		    return true;
		}
		
		/// <summary>
		/// The caller must cast the returned graph; unlike TempFileLoad, no binder is set here.
		/// </summary>
		public static object Deserialize(TextAsset textAsset)
		{
		    BinaryFormatter bf = new BinaryFormatter();
		    
		    if(bf == null) 
		    {
		        Debug.LogError("Could not create Serializer: " );
		        return null;
		    }
		    
		    MemoryStream fs = new MemoryStream(textAsset.bytes );
		    BinaryReader reader = new BinaryReader(fs);
		    object result = bf.Deserialize(fs);
		    fs.Close();
		   
		    return result;
		}
		
		/// <summary>
		/// Lets through only the saved type and enum types, which its fields hold; any other type in
		/// the stream stops the read.
		/// </summary>
		class SavedTypeBinder : SerializationBinder
		{
			readonly Type savedType;

			public SavedTypeBinder(Type savedType)
			{
				this.savedType = savedType;
			}

			public override Type BindToType(string assemblyName, string typeName)
			{
				// An unresolvable name gives null, which matches neither test and so throws.
				Type type = Type.GetType(typeName + ", " + assemblyName);
				if (type == savedType || (type != null && type.IsEnum))
					return type;
				throw new SerializationException("Unexpected type in saved file: " + typeName);
			}
		}

		/// <summary>
		/// With bAsset true the bytes come from Resources.Load, otherwise from the file at
		/// Pathname. A missing asset leaves textAsset null, and that failure is caught below like
		/// any other.
		/// </summary>
		public static T TempRsourceLoad<T>(string Pathname, bool bAsset = true )
		{
			try
			{
			    BinaryFormatter bf = new BinaryFormatter();
			    
			    if(bf == null) 
			    {
			        Debug.LogError("Could not create XmlSerializer: " + typeof(T) );
			        return default(T);
			    }
			    
			    TextAsset textAsset = bAsset ? Resources.Load<TextAsset>(Pathname) : null;
			    MemoryStream fs = new MemoryStream(bAsset ? textAsset.bytes : File.ReadAllBytes(Pathname) );
			    BinaryReader reader = new BinaryReader(fs);
			    T ret = (T)bf.Deserialize(fs);
			    fs.Close();
			   
			    return ret;
			}
			catch(Exception e)
			{
				if( bAsset == false ) 
				{
					// Removes a file that failed to load, so later calls for this path return
					// default(T).
					File.Delete(Pathname);
				}
				Debug.LogError(e.Message);
				return default(T);
			}
		}
	}

}
