/*
 * Wrapper that offers the same method names as UnityEngine.Debug, but every logging and drawing
 * method has an empty body, so calls to them do nothing. Only Read does work: it opens the file at
 * LogPath and returns its last line.
 */
using UnityEngine;
using System.IO;

namespace Util
{
	public class Debug
	{
		/// <summary>
		/// Only Read uses this path; nothing in this class writes to it.
		/// </summary>
		private static string LogPath = Application.persistentDataPath + "log.txt";
		public static void Log( object log )
		{
		}
		public static void Log( object log, Object context )
		{
		}
		//워닝로그
		public static void LogWarning( object log )
		{
		}
		public static void LogWarning( object log, Object context )
		{
		}
		public static void LogWarningFormat( string format, params object[] args )
		{
		}
		//에러로그
		public static void LogError( object log )
		{
		}
		public static void LogError( object log, Object context )
		{
		}
		public static void LogException( System.Exception exception )
		{
		}
		//광선
		public static void DrawRay( Vector3 start, Vector3 dir )
		{
		}
		public static void DrawRay( Vector3 start, Vector3 dir, Color color )
		{
		}
		//라인 그리기
		public static void DrawLine( Vector3 start, Vector3 end, Color color )
		{
		}
		//파일로그
		public static void FLog( string logmsg )
		{
		}
		
		public static string Read()
		{
			// File.OpenText throws if the file does not exist.
			StreamReader reader = File.OpenText(LogPath);
			
			bool eof = reader.EndOfStream;
			string log = string.Empty;
			
			// Each ReadLine overwrites log, so only the last line is kept. An empty file returns
			// string.Empty.
			while(!eof)
			{
				log = reader.ReadLine();
				eof = reader.EndOfStream;
			}
			
			reader.Close();
			
			return log;
		}
		
		
	}
}
