/*
 * Appends text to files, creating the target directory first, and reports failure only as a false
 * return. SaveFile calls CreateDirectory, then opens path + fileName in append mode, so path must
 * already end with a directory separator.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace MBDeviceService
{
    public class FilesOperation
    {
        /// <summary>
        /// The lock is per instance, so it serializes only SaveFile calls made through the same
        /// FilesOperation object.
        /// </summary>
        private object lockHelper = new object();
        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="fileName">文件名</param>
        /// <param name="content">内容</param>
        /// <param name="encoding">编码</param>
        /// <returns></returns>
        public bool SaveFile(string path, string fileName, string content, string encoding = "UTF-8")
        {
            try
            {
                // Any exception, including an unknown encoding name, leaves this false.
                bool isFileSavedSuccess = false;
                lock (lockHelper)
                {
                    try
                    {
                        // The return value is ignored because false means either "already exists"
                        // or "failed"; a real failure surfaces when the stream opens.
                        this.CreateDirectory(path);
                        // FileMode.Append creates the file if it is absent and writes after any
                        // existing content.
                        using (FileStream fs = new FileStream(path + fileName, FileMode.Append, FileAccess.Write))
                        using (StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding(encoding)))
                        {
                            sw.Write(content);
                        }
                        isFileSavedSuccess = true;
                    }
                    catch
                    {
                    }
                }
                return isFileSavedSuccess;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="path">路径</param>
        /// <returns></returns>
        public bool CreateDirectory(string path)
        {
            try
            {
                // Returns true only when it creates the directory; an existing directory and an
                // error both return false.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                else
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

    }
}
