/*
 * Wraps ADO.NET access to SQL Server, plus an OLE DB read of Excel files, in one class where each
 * SQL Server call opens a fresh connection from the connectionString property. That property picks
 * a configuration template, passes it through Mtd.Decrypt and fills in a server and database name
 * taken from config, the ASP.NET session or constructor arguments. Which database is used
 * therefore depends on how the instance was built and on Mtd.IntegratedDbMode at the moment of
 * each call. Short overloads forward to full ones with CommandType.Text and no parameters, and the
 * transaction methods run a statement list on one connection, committing or rolling back as a
 * whole.
 */
using System.Data;
using System.Data.SqlClient;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data.OleDb;
using System.IO;
using AutoScaleWeb.Common;
using System.Windows.Forms;

namespace AutoScaleWeb.dbHelper
{
    public class DB
    {
        /// <summary>
        /// Leaves isWebDB false and both machine fields empty, so connectionString uses either the
        /// session values or the connstring and DBIP settings, depending on Mtd.IntegratedDbMode.
        /// </summary>
        public DB() { }

        /// <summary>
        /// Passing true makes connectionString ignore every other source and use the connstring
        /// template with DBIP.
        /// </summary>
        public DB(bool iswebdb)
        {
            this.isWebDB = iswebdb;
        }

        /// <summary>
        /// These values matter only when Mtd.IntegratedDbMode is true and both are non-blank;
        /// otherwise the session branch or the connstring fallback wins.
        /// </summary>
        public DB(string MachineDBIP, string MachineDBName)
        {
            this.MachineDBIP = MachineDBIP;
            this.MachineDBName = MachineDBName;
        }

        #region Fields
        /// <summary>
        /// Recomputed on every access, so config or session changes take effect on the next call. A
        /// missing AppSettings key makes ToString throw NullReferenceException.
        /// </summary>
        private string connectionString
        {
            get
            {
                if (isWebDB)
                {
                    // The decrypted template is a composite format string; DBIP fills its first
                    // placeholder.
                    return string.Format(Mtd.Decrypt("DECRYPT_KEY_PLACEHOLDER", ConfigurationManager.AppSettings["connstring"].ToString()),
                        ConfigurationManager.AppSettings["DBIP"].ToString());
                }

                // Outside an ASP.NET request HttpContext.Current is null, and a missing session
                // key yields null, so either case throws NullReferenceException here.
                if (!Mtd.IntegratedDbMode)
                    return string.Format(Mtd.Decrypt("DECRYPT_KEY_PLACEHOLDER", ConfigurationManager.AppSettings["pcconnstring"].ToString()),
                        System.Web.HttpContext.Current.Session["MachineDBIP"].ToString(), System.Web.HttpContext.Current.Session["MachineDBName"].ToString());

                // Example: new DB("S1", "D1") with IntegratedDbMode true formats the pcconnstring
                // template with {0}=S1 and {1}=D1; if either is blank it falls through to the
                // connstring case below.
                if (!string.IsNullOrWhiteSpace(MachineDBIP) && !string.IsNullOrWhiteSpace(MachineDBName))
                    return string.Format(Mtd.Decrypt("DECRYPT_KEY_PLACEHOLDER", ConfigurationManager.AppSettings["pcconnstring"].ToString()),
                       MachineDBIP, MachineDBName);

                return string.Format(Mtd.Decrypt("DECRYPT_KEY_PLACEHOLDER", ConfigurationManager.AppSettings["connstring"].ToString()),
                        ConfigurationManager.AppSettings["DBIP"].ToString());

            }
        }

        /// <summary>
        /// Set only by the bool constructor and checked first in connectionString.
        /// </summary>
        private bool isWebDB = false;
       private string MachineDBIP = string.Empty;
       private string MachineDBName = string.Empty;
        #endregion

        /// <summary>
        /// 使用系统默认值
        /// </summary>
        public DataTable ExecuteDataTable(string sql, CommandType commandType)
        {
            try
            {
                return ExecuteDataTable(sql, commandType, null);
            }
            catch
            { throw; }
        }

        public DataTable ExecuteDataTable(string sql)
        {
            try
            {
                return ExecuteDataTable(sql, CommandType.Text, null);
            }
            catch
            { throw; }
        }

        /// <summary>
        /// 返回表
        /// </summary>
        public DataTable ExecuteDataTable(string sql, CommandType commandtype, SqlParameter[] parameters)
        {
            // Fill opens and closes the connection itself. A query with no rows still returns a
            // table with its columns but no rows.
            DataTable result = new DataTable();

            using (SqlConnection conn = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                try
                {
                    cmd.CommandType = commandtype;
                    if (parameters != null)
                    {
                        foreach (SqlParameter parameter in parameters)
                        {
                            // A SqlParameter can belong to one command's collection at a time, so
                            // reusing the same instances in another call without removing them
                            // throws ArgumentException.
                            cmd.Parameters.Add(parameter);
                        }
                    }
                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    adapter.Fill(result);
                }
                catch (SqlException sqlex)
                {
                    throw sqlex;
                }
                finally
                {
                    conn.Close();
                    cmd.Connection.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// 执行SQL语句，返回数据集
        /// </summary>
        /// <param name="SQLString">SQL语句</param>
        /// <returns>数据集</returns>
        public DataSet Query(string SQLString)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                DataSet ds = new DataSet();
                try
                {
                    // Any SqlException is replaced by a plain Exception carrying only the message,
                    // so callers catching SqlException will not catch failures from this method.
                    connection.Open();
                    SqlDataAdapter command = new SqlDataAdapter(SQLString, connection);
                    // The filled table is named "ds", so callers can read it as ds.Tables["ds"] or
                    // ds.Tables[0].
                    command.Fill(ds, "ds");
                }
                catch (SqlException ex)
                {
                    throw new Exception(ex.Message);
                }
                return ds;
            }
        }

        /// <summary>
        /// 返回DataReader
        /// </summary>
        public SqlDataReader ExecuteReader(string sql)
        {
            try
            {
                return ExecuteReader(sql, CommandType.Text, null);
            }
            catch { throw; }
        }

        public SqlDataReader ExecuteReader(string sql, CommandType commandType)
        {
            try
            {
                return ExecuteReader(sql, commandType, null);
            }
            catch { throw; }
        }

        //返回DataReader
        public SqlDataReader ExecuteReader(string sql, CommandType commandType, SqlParameter[] parameters)
        {
            // The connection is not disposed here; ownership passes to the returned reader.
            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.CommandType = commandType;
            if (parameters != null)
            {
                foreach (SqlParameter parameter in parameters)
                {
                    cmd.Parameters.Add(parameter);
                }
            }
            try
            {
                conn.Open();
                // With CloseConnection, closing or disposing the reader closes the connection, so
                // the caller must close the reader to release it.
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (SqlException sqlex)
            {
                throw sqlex;
            }
        }

        /// <summary>
        /// 返回数据集中的第一行第一列
        /// </summary>
        public object ExecuteScalar(string sql)
        {
            try
            {
                return ExecuteScalar(sql, CommandType.Text, null);
            }
            catch { throw; }
        }

        public object ExecuteScalar(string sql, CommandType commandType)
        {
            try
            {
                return ExecuteScalar(sql, commandType, null);
            }
            catch { throw; }
        }

        public object ExecuteScalar(string sql, CommandType commandType, SqlParameter[] parameters)
        {
            // Stays null when the query returns no rows; a SQL NULL in the first cell comes back
            // as DBNull.Value instead.
            object result = null;
            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.CommandType = commandType;
            if (parameters != null)
            {
                foreach (SqlParameter parameter in parameters)
                {
                    cmd.Parameters.Add(parameter);
                }
            }
            try
            {
                conn.Open();
                // Only the first column of the first row is returned; any further rows and columns
                // are discarded.
                result = cmd.ExecuteScalar();
            }
            catch (SqlException sqlex)
            {
                throw sqlex;
            }
            finally
            {
                conn.Close();
                cmd.Connection.Close();
            }

            return result;
        }

        /// <summary>
        /// 测试数据库连接是否成功
        /// </summary>
        public void TestDBConn()
        {
            // Returns normally when the open succeeds; any failure propagates unchanged so the
            // caller sees the original error.
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                conn.Open();
            }
            catch
            {
                throw;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// 执行SQL语句，返回影响的行数
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>影响的行数</returns>
        public int ExecuteNonQuery(string sql)
        {
            try
            {
                return ExecuteNonQuery(sql, CommandType.Text, null);
            }
            catch { throw; }
        }

        public int ExecuteNonQuery(string sql, CommandType commandType)
        {
            try
            {
                return ExecuteNonQuery(sql, commandType, null);
            }
            catch { throw; }
        }

        public int ExecuteNonQuery(string sql, CommandType commandType, SqlParameter[] parameters)
        {
            // ExecuteNonQuery reports rows affected by INSERT, UPDATE and DELETE, and -1 for other
            // statement types.
            int result = 0;
            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.CommandType = commandType;
            if (parameters != null)
            {
                foreach (SqlParameter parameter in parameters)
                {
                    cmd.Parameters.Add(parameter);
                }
            }
            try
            {
                conn.Open();
                result = cmd.ExecuteNonQuery();
            }
            catch (SqlException sqlex)
            {
                throw sqlex;
            }
            finally
            {
                conn.Close();
            }

            return result;
        }


        /// <summary>
        /// 获取当前数据库的用户表
        /// </summary>
        public DataTable GetTables()
        {
            DataTable table = null;

            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // Returns one row per table in the connected database, with catalog, schema, name
                // and type columns.
                table = conn.GetSchema("Tables");
            }
            return table;
        }

        /// <summary>
        /// 1 执行一个事务
        /// </summary>
        public void ExecuteSqlTran(ArrayList SqlList)
        {
            // All statements share one connection and transaction. SqlCommand requires its
            // Transaction property to match the connection's pending transaction, which is why tx
            // is assigned to cmd before any statement runs.
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                SqlTransaction tx = conn.BeginTransaction();
                cmd.Transaction = tx;
                try
                {
                    for (int n = 0; n < SqlList.Count; n++)
                    {
                        // A null element throws NullReferenceException here, before Commit, so
                        // nothing is committed.
                        string strsql = SqlList[n].ToString();
                        // Entries of one character or less after trimming are skipped; for example
                        // "" or ";" is not sent, while "go" is.
                        if (strsql.Trim().Length > 1)
                        {
                            cmd.CommandText = strsql;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    tx.Commit();
                }
                catch (SqlException sqlex)
                {
                    // Only SqlException triggers this Rollback; other exception types propagate
                    // without reaching Commit.
                    tx.Rollback();
                    throw sqlex;
                }
                finally
                {
                    conn.Close();
                    cmd.Connection.Close();
                }
            }
        }

        /// <summary>
        /// 2 执行一个事务
        /// </summary>
        public bool ExecuteSqlTran_1(ArrayList SqlList)
        {
            // Same steps as ExecuteSqlTran; it returns true after Commit and throws on failure.
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                SqlTransaction tx = conn.BeginTransaction();
                cmd.Transaction = tx;
                try
                {
                    for (int n = 0; n < SqlList.Count; n++)
                    {
                        string strsql = SqlList[n].ToString();
                        if (strsql.Trim().Length > 1)
                        {
                            cmd.CommandText = strsql;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    tx.Commit();
                    return true;
                }
                catch (SqlException sqlex)
                {
                    tx.Rollback();
                    throw sqlex;
                }
                finally
                {
                    conn.Close();
                    cmd.Connection.Close();
                }
            }
        }

        /// <summary>
        /// ExecuteSqlTran 方法的重载， 执行多条SQL语句，实现数据库事务。
        /// </summary>
        /// <param name="SqlList">多条SQL语句</param>
        public void ExecuteSqlTran(List<string> SqlList)
        {
            // List<string> overload of the same transaction loop, with the same skip rule for
            // entries of one character or less.
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                SqlTransaction tx = conn.BeginTransaction();
                cmd.Transaction = tx;
                try
                {
                    for (int n = 0; n < SqlList.Count; n++)
                    {
                        string strsql = SqlList[n].ToString();
                        if (strsql.Trim().Length > 1)
                        {
                            cmd.CommandText = strsql;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    tx.Commit();
                }
                catch (SqlException sqlex)
                {
                    tx.Rollback();
                    throw sqlex;
                }
                finally
                {
                    conn.Close();
                    cmd.Connection.Close();
                }
            }
        }
        /// <summary>
        /// 保存DataTable内的所有改变值
        /// </summary>
        public void SaveDataTableToDB(string sql, DataTable dt)
        {
            // SqlCommandBuilder derives INSERT, UPDATE and DELETE commands from sql, which must
            // select from a single table and include its primary key or a unique column.
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                SqlDataAdapter ada = new SqlDataAdapter(sql, conn);
                SqlCommandBuilder builder = new SqlCommandBuilder(ada);
                // Update opens and closes the connection itself and applies each row according to
                // its RowState; rows left Unchanged send nothing.
                ada.Update(dt);
            }
            catch (SqlException sqlex)
            {
                throw sqlex;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// 保存Datagrid内的改变值
        /// </summary>
        public void SaveDgvChg(string sql, DataTable dt, DataGridView dgv)
        {
            // Same save as SaveDataTableToDB, followed by a repaint of the grid.
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                SqlDataAdapter ada = new SqlDataAdapter(sql, conn);
                SqlCommandBuilder builder = new SqlCommandBuilder(ada);
                ada.Update(dt);
                // Control.Update only repaints regions already invalidated; it does not rebind or
                // reload the grid's data.
                dgv.Update();
            }
            catch (SqlException sqlex)
            {
                throw sqlex;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }


        /// <summary>
        /// Same save as SaveDataTableToDB, with no grid involved.
        /// </summary>
        public void SaveDgvChg(string sql, DataTable dt)
        {
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                SqlDataAdapter ada = new SqlDataAdapter(sql, conn);
                SqlCommandBuilder builder = new SqlCommandBuilder(ada);
                ada.Update(dt);
            }
            catch (SqlException sqlex)
            {
                throw sqlex;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }


        /// <summary>
        ///  读取Excel,转成DataTable
        /// </summary>
        public DataTable GetExcelSheetData(string ExcelPath, string strSQL)
        {

            String connectionString = "";
            string strEx = Path.GetExtension(ExcelPath);
            Mtd mtd = new Mtd();
            double dVer = 11;
            if (dVer <= 11.0)//2003
            {
                // HDR=Yes takes the sheet's first row as column names, and IMEX=1 reads mixed-type
                // columns as text.
                connectionString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source =" + ExcelPath + ";" + "Extended Properties='Excel 8.0;HDR=Yes;IMEX=1'";
            }
            else //2007
            {
                connectionString = "Provider=Microsoft.ACE.OLEDB.12.0; Data Source =" + ExcelPath + ";" + "Extended Properties='Excel 12.0;HDR=Yes;IMEX=1'";
            }
            OleDbConnection conn = new OleDbConnection(connectionString);
            DataTable dtResult = new DataTable();
            try
            {
                conn.Open();
                // strSQL addresses a sheet by name with a trailing dollar sign, for example SELECT
                // * FROM [Sheet1$].
                OleDbCommand odcCmd = new OleDbCommand(strSQL, conn);
                OleDbDataAdapter odpData = new OleDbDataAdapter(odcCmd);

                // Columns come from the header row; an empty sheet yields a table with no rows.
                odpData.Fill(dtResult);
            }
            catch
            {
                throw;
            }
            finally
            {
                conn.Close();
            }

            return dtResult;
        }
    }
}
