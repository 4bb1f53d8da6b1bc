/*
 * Forwards word-list and alarm-log queries to a D_WordBank object created with each B_WordBank
 * instance and returns the data layer's tables as they are; the catch blocks only rethrow, so
 * exceptions keep their original stack.
 */
using System;
using System.Data;
using AutoScaleWeb.DAL.AWS;

namespace AutoScaleWeb.BLL.AWS
{
    /// <summary>
    /// 业务逻辑: 各方法转交D_WordBank
    /// </summary>
    public class B_WordBank
    {
        private D_WordBank dWordBank = new D_WordBank();

        #region WordBank
        public DataTable GetWords(string WordClassCode, int TypeCode)
        {
            try
            {
                // The data-layer method called here is GetWordsXml, not a same-named GetWords.
                return dWordBank.GetWordsXml(WordClassCode, TypeCode);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetAlarmLog(string Corp, int MachineID, DateTime From, DateTime To, string AlarmGroup)
        {
            try
            {
                return dWordBank.GetAlarmLog(Corp, MachineID, From, To, AlarmGroup);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same filters as GetAlarmLog plus RowNum, which is passed on unchanged with no range
        /// check at this layer.
        /// </summary>
        public DataTable GetAlarmLog2(string Corp, int MachineID, DateTime DateFrom, DateTime DateTo, string AlarmGroup, int RowNum)
        {
            try
            {
                return dWordBank.GetAlarmLog2(Corp, MachineID, DateFrom, DateTo, AlarmGroup, RowNum);
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
