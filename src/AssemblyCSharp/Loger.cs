/*
 * Opens a timestamped text file under the persistent data folder when the shared instance is first
 * used, and write sends lines straight to that file; addString only builds up an in-memory string.
 */
using System;
using System.IO;
using AssemblyCSharp;
using UnityEngine;

namespace AssemblyCSharp
{
	public class Loger
	{
		private static Loger _instance;
		
		private string _message;
		private string _filename;
		private StreamWriter _writer;
		
		public Loger ()
		{
			_message = string.Empty;
			create ();
		}
		
		public static Loger shared
		{
			get
			{
				if (_instance == null)
					_instance = new Loger ();
				
				return _instance;
			}
		}
		
		public void addString (string msg)
		{
			DateTime dt = DateTime.Now;
			// Each entry starts on a new line with a day-first date and a 24-hour time whose hour
			// has no leading zero.
			_message += "\n[" + dt.ToString ("dd.MM.yyyy H:mm:ss") + "] " + msg;
		}
		
		public void save ()
		{
		}
		
		public void create ()
		{
			if (!Directory.Exists (Application.persistentDataPath + "/Log"))
				Directory.CreateDirectory (Application.persistentDataPath + "/Log");
				
			// The file-name timestamp uses hyphens and an underscore instead of dots, colons and a
			// space, so the name is valid as a file name.
			_filename = Application.persistentDataPath + "/Log/log_" + DateTime.Now.ToString ("dd-MM-yyyy_H-mm-ss") + ".txt";
			
			_writer = File.AppendText (_filename);
			// AutoFlush pushes each write to disk at once, so the lines are kept even if the
			// writer is never closed.
			_writer.AutoFlush = true;
		}
		
		public void write (string content)
		{
			_writer.WriteLine (content);
		}
	}
}
