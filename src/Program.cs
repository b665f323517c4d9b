using System;
using System.Collections;
using System.IO;
using System.Linq;

namespace razbor_EPD_ESID
    {
class Program
	{
    public static ArrayList loadFromFile(String fileName)
        {
            ArrayList lines = new ArrayList();

            // Returns null for a missing file, not an empty list; callers check existence first.
            if (!File.Exists(fileName))
                return null;
            StreamReader sr = new StreamReader(fileName);
            string s;
            while ((s = sr.ReadLine()) != null)
            {
                // Lines are lowercased and trimmed so that matching ignores case and surrounding
                // spaces; blank lines are skipped, as an empty keyword would match every line.
                if (s.Trim() != "")
                    lines.Add((s.ToLower().Trim()));
            }
            sr.Close();
            return lines;
        }
    /// <summary>
    /// Lines are checked in file order, and within a line EPD keywords win over ESID, so the first
    /// line that matches anything decides. loadFromFile drops blank lines, since an empty keyword
    /// would match every line (Contains("") is true).
    /// </summary>
    public static int compareEPD_ESID(ArrayList inFile, ArrayList arrayEPD, ArrayList arrayESID)
        {
            for (int j = 0; j < inFile.Count; j++) {
                string s = (string)inFile[j];

                for (int i =0; i < arrayEPD.Count; i++)
                {
                    string sEPD = (string)arrayEPD[i];
                    if (s.Contains(sEPD))
                        return 1; //копируем в epd 
                }
                for (int i =0; i < arrayESID.Count; i++)
                {
                    string sESID = (string)arrayESID[i];
                    if (s.Contains(sESID))
                        return 2; //копируем в esid
                }
            }

             return 0; //файл не определен
        }
    public static String searchUSB(String folderOUT)
    {
        DriveInfo[] allDrives = DriveInfo.GetDrives();
        foreach (DriveInfo d in allDrives)
        {
            // Only ready removable drives that already contain the output folder count; the first
            // such drive is used.
            if ((d.DriveType == DriveType.Removable) && (d.IsReady))
            {
                if (Directory.Exists(d.Name + folderOUT)) 
                {
                    return d.Name;
                }
            }
        }
        return "";
    }
    public static void writeLog(String text)
        {
            // One log file per day, for example log05032024.txt.
            String logFile = AppDomain.CurrentDomain.BaseDirectory + "\\log" + DateTime.Now.Date.ToString("ddMMyyyy") + ".txt";
            StreamWriter logW = new StreamWriter(logFile, true);
            logW.WriteLine(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss ") + ": " + text);
            logW.Close();
        }
		static void Main(string[] args)
		{
            clsSettings Settings = clsSettings.Instance;
            int i = 0;

            Console.WriteLine();
                        
            //проверки на существование файлов esid.txt  epd.txt
            if (!File.Exists(Settings.FileEPDFile))
            {
                string str = "Файл " + Settings.FileEPDFile + " не найден!";
                Console.WriteLine(str);
                writeLog(str);
                Console.ReadLine();
                return;
            }
            if (!File.Exists(Settings.FileESIDFile))
            {
                string str = "Файл " + Settings.FileESIDFile + " не найден!";
                Console.WriteLine(str);
                writeLog(str);
                Console.ReadLine();
                return;
            }
            ArrayList arrayEPD = loadFromFile(Settings.FileEPDFile);//загрузка EPD
            ArrayList arrayESID = loadFromFile(Settings.FileESIDFile);//загрузка ESID

            //проверка на существование Settings.FolderInFile
            if (!Directory.Exists(Settings.FolderInFile))
            {
                string str = "Папка " + Settings.FolderInFile + " не найдена!";
                Console.WriteLine(str);
                writeLog(str);
                Console.ReadLine();
                return;
            }

            // получаем букву флешки
            String driveFOLD = searchUSB(Settings.FolderOutFile);
            if (driveFOLD == "")
            {
                string str = "USB-Диск не найден!";
                Console.WriteLine(str);
                writeLog(str);
                Console.ReadLine();
                return;
            }
            // d.Name ends in a backslash, so this gives a path like "E:\CB_IN".
            driveFOLD += Settings.FolderOutFile;
            
            //Если есть acp*.dat то читаем их построчно
            String [] filesINarr = Directory.GetFiles(Settings.FolderInFile, "acp*.dat");
            if (filesINarr.Count() <= 0) 
            {
                Console.WriteLine("Всего скопировано: " + i + " файлов.");
                writeLog( "Всего скопировано: " + i + " файлов.");
                return;
            }
            //найдено несколько файлов
            for (int j = 0; j < filesINarr.Count() ; j++) 
            {
               //читаем атрибуты файла
               FileAttributes attributes = File.GetAttributes(filesINarr[j]);
               // Only files with the archive flag set are processed; clearing the flag after
               // copying keeps the next run from sending them again.
               if ((attributes & FileAttributes.Archive) == FileAttributes.Archive) //смотрим именно установку бита Archive
               {

                   ArrayList acpLines = loadFromFile(filesINarr[j]);//файл с текущим FI.DAT
                   String tempFile = Path.GetFileName(filesINarr[j]); //как имя файла без пути, для того чтобы его разбить в имени файла 
                   // acp999 и acp0 - имя номер FI.DAT
                   //параметры имени: день и номер
                   String dayF, numF, newFile;
                   dayF = File.GetCreationTime(filesINarr[j]).Day.ToString("00");
                   //вычленить имя файла acp999 без .dat
                   numF = Convert.ToInt32(tempFile.Substring(3,tempFile.Length - 7)).ToString("000");
                   // Example: created on day 5, number 007, gives "a0506960_007" plus the
                   // extension. The name takes no month, so files from different months can map to
                   // the same target, which File.Copy then overwrites.
                   newFile = driveFOLD + "\\a"+ dayF + "06960_" + numF;
                                      
                   int copyTOkey = compareEPD_ESID(acpLines, arrayEPD, arrayESID);

                    //соответствия с EPD  и с ESID просто слепое  копирование
                    if (copyTOkey == 0)
                    {
                        //файл не определен,copyTOkey==0
                        string str = "Файл " + tempFile + " не определен тип, обратитесь в ОИТ";
                        Console.WriteLine(str);
                        writeLog(str);
                        Console.ReadLine();
                        // One unclassified file stops the whole run; files after it are not copied
                        // and the total is not logged.
                        return;
                    }
                    //копируем в епд
                   if (copyTOkey == 1)
                    {
                        string str = "Копируем " + filesINarr[j] + " в " + newFile + ".epd";
                        Console.WriteLine(str);
                        writeLog(str);
                        File.Copy(filesINarr[j], newFile + ".epd", true);
                        // XOR clears the flag here, since the branch above already found it set.
                        attributes = attributes ^ FileAttributes.Archive;
                        File.SetAttributes(filesINarr[j], attributes);
                        i++;
                    }
                   //копируем в esid
                   if (copyTOkey == 2)
                   {
                       string str = "Копируем " + filesINarr[j] + " в " + newFile + ".esd";
                       Console.WriteLine(str);
                       writeLog(str);
                       File.Copy(filesINarr[j], newFile + ".esd", true);
                       attributes = attributes ^ FileAttributes.Archive;
                       File.SetAttributes(filesINarr[j], attributes);
                       i++;
                   }
                }
            }
            Console.WriteLine("Всего скопировано: " + i + " файлов.");
            writeLog("Всего скопировано: " + i + " файлов.");
        }
	}
}
