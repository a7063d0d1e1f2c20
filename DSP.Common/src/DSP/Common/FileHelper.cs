/*
 * Writes a string to a file, either replacing its contents or appending to them. Both methods
 * discard any exception, so a bad path or a locked file fails silently and callers cannot detect
 * it.
 */
using System;
using System.IO;

namespace DSP.Common
{
    public class FileHelper
    {
        public static void SaveText(string filePath, string content)
        {
            try
            {
                // FileMode.Create truncates an existing file to zero length, so earlier contents
                // are lost even if the write later fails.
                using (FileStream fsWrite = new FileStream(filePath, FileMode.Create))
                {
                    // No encoding is given, so the text is written as UTF-8 without a byte order
                    // mark.
                    StreamWriter sw = new StreamWriter(fsWrite);
                    sw.Write(content);
                    sw.Flush();
                    sw.Close();
                    fsWrite.Close();
                }
            }
            catch (Exception)
            {
                
            }
        }

        public static void AppendText(string filePath, string content)
        {
            try
            {
                // The true argument selects append mode.
                using (StreamWriter file = new StreamWriter(filePath, true))
                {   //文件不存在则自动创建，存在则在此基础上添加内容
                    file.Write(content);
                }
            }
            catch (Exception)
            {
                
            }

        }
    }
}
