/*
 * Keeps the program's paths (input folder, the two keyword files and the output folder name) in
 * one shared instance, read from config.xml beside the executable with XmlSerializer. Instance
 * loads it lazily under a lock on first access. Reload clears it so the next access reads the file
 * again, and NewConfig swaps in a given object. Save writes the current values back.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.ComponentModel;

namespace razbor_EPD_ESID
    {
public    class clsSettings
    {
	   
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object.
        /// </summary>
        public clsSettings()
       { }

	   public static clsSettings GetClone()
	   {
	   	// Reads the field, not Instance, so Instance must have been touched first; as every field
	   	// is a string, edits to the clone leave the shared object unchanged.
	   	return (clsSettings) clsSettings.instance.MemberwiseClone();
	   }
	   public static clsSettings NewConfig(clsSettings cfg)
		{
			clsSettings.instance = cfg;
			return cfg;
		}

		private static clsSettings instance;
		
		private static object lockFlag = new object();
		
		[DisplayName("Папка с входящими файлами")]
		[Description("Папка с входящими файлами")]
		[Category("1. Общие")]
		public string FolderInFile
	   {
	    	get { return folderInFile; }
	    	set { folderInFile = value; }	
	   }
	   
	   [Category("1. Общие")]
		[Description("Файл с ESID")]
		[DisplayName("Файл с ESID")]
		public string FileESIDFile
	   {
	    	get { return fileESIDFile; }
	    	set { fileESIDFile = value; }	
	   }
		[Description("Файл с EPD")]
		[DisplayName("Файл с EPD")]
		[Category("1. Общие")]
		public string FileEPDFile
	   {
	    	get { return fileEPDFile; }
	    	set { fileEPDFile = value; }	
	   }

		[Category("1. Общие")]
		[Description("Папка с исходящими файлами")]
		[DisplayName("Папка с исходящими файлами")]
		public string FolderOutFile
	   {
	    	get { return folderOutFile; }
	    	set { folderOutFile = value; }	
	   }
	   
		public static clsSettings Instance
		{
			get
			{
				lock (lockFlag)
				{
					if (instance == null)
					{
						try
						{
							string directoryName = AppDomain.CurrentDomain.BaseDirectory;

							// FileMode.Open throws FileNotFoundException on a missing file, which
							// the catch below turns into a freshly saved default config.
							using (FileStream fs = new FileStream(directoryName + "\\config.xml", FileMode.Open))
							{
								XmlSerializer xs = new XmlSerializer(typeof(clsSettings));
								instance = (clsSettings)xs.Deserialize(fs);
							}
						}
						catch (Exception ex)
						{
							// Any read or parse failure falls back to the built-in defaults; only a
							// missing config.xml is written with them, so a broken one is kept.
							instance = new clsSettings();
							if (ex is FileNotFoundException)
								instance.Save();
						}
					}
				}
				
				return instance;
			}
		}
		

		public static void Reload()
		{
			instance = null;
		}

		public void Save()
		{
		   string directoryName = AppDomain.CurrentDomain.BaseDirectory;			
			// FileMode.Create truncates an existing config.xml before writing.
			using (FileStream fs = new FileStream(directoryName + "\\config.xml", FileMode.Create))
			{
				XmlSerializer xs = new XmlSerializer(typeof(clsSettings));
				xs.Serialize(fs, this);
			}
		}
		
		public void SaveOption()
		{
			Save();
		}
		string folderInFile  = @"c:\uarm3\stg\acp";
	    /// <summary>
	    /// The keyword file names are relative, so File.Exists and StreamReader resolve them
	    /// against the current working directory.
	    /// </summary>
	    string fileESIDFile=@"esid.txt";
	    string fileEPDFile=@"epd.txt";
	    /// <summary>
	    /// Appended to a removable drive root, so "E:\" becomes "E:\CB_IN".
	    /// </summary>
	    string folderOutFile=@"CB_IN";	
    }
}
