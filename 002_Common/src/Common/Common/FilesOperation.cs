/*
 * Appends text to a file and creates the file's folder first; Log builds each log path and hands
 * the text here. SaveFile joins path and fileName by plain concatenation, so path must end with a
 * separator. It calls CreateDirectory, then opens the file in Append mode, so repeated calls add
 * to the end and a missing file is created. Any failure, including an unknown encoding name, is
 * caught and reported as false.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace Common
{
    /// <summary>
    /// 文件操作类
    /// </summary>
    public class FilesOperation
    {
        #region --文件操作

        /// <summary>
        /// 锁定同步访问路径
        /// </summary>
        private object lockHelper = new object();

        /// <summary>
        /// 保存文件到制定目录
        /// </summary>
        /// <param name="path">路径 以\\结尾</param>
        /// <param name="fileName">文件名 带扩展名</param>
        /// <param name="content">内容</param>
        /// <param name="encoding">编码</param>
        /// <returns></returns>
        public bool SaveFile(string path, string fileName, string content, string encoding = "UTF-8")
        {
            try
            {
                bool boolRtn = false;
                lock (lockHelper)
                {
                    // The result is ignored because CreateDirectory returns false both for an
                    // existing folder and for a failed creation; a real failure shows up as an
                    // exception when the FileStream opens.
                    CreateDirectory(path);
                    using (FileStream file = new FileStream(path + fileName, FileMode.Append, FileAccess.Write))
                    {
                        using (StreamWriter writer = new StreamWriter(file, System.Text.Encoding.GetEncoding(encoding)))
                        {
                            writer.Write(content);
                        }
                    }
                    boolRtn = true;
                }
                return boolRtn;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// 创建不存在的指定的文件目录
        /// </summary>
        /// <param name="path">路径 以\\结尾</param>
        /// <returns></returns>
        public bool CreateDirectory(string path)
        {
            try
            {
                // Gives true only when the folder was missing and has just been created, so an
                // existing folder returns false.
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                else
                    return false;

                return true;
            }
            catch (Exception) { return false; }
        }

        #endregion

    }
}
