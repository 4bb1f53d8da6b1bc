/*
 * Describes one step of a formula's mixing process: its order, the time, temperature, speed and
 * pressure to use, and the platform, closing condition, turn count, and rise and fall times. All
 * members are non-nullable auto-properties, so an unset value reads 0 and cannot be told apart
 * from a real zero.
 */
using System;

namespace AutoScaleWeb.Model
{
    public class FormulaProcessModel
    {
        public int ID
        {
            get;
            set;
        }

        public string MFormulaGUID
        {
            get;
            set;
        }

        public int SN
        {
            get;
            set;
        }

        public int StepNo
        {
            get;
            set;
        }

        public decimal MixingTime
        {
            get;
            set;
        }

        public decimal MixingTemp
        {
            get;
            set;
        }

        public decimal RotateSpeed
        {
            get;
            set;
        }

        public decimal Pressure
        {
            get;
            set;
        }

        public int PlatformID
        {
            get;
            set;
        }

        public int ClosingConditionID
        {
            get;
            set;
        }

        public int TurningTimes
        {
            get;
            set;
        }

        public decimal RisingTime
        {
            get;
            set;
        }

        public decimal FallingTime
        {
            get;
            set;
        }
    }
}
