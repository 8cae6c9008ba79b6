/*
 * Pairs an ink name with its share of a formulation; both are set once, in the constructor.
 */
using System;

namespace WelroLio.Core.ColorObjects
{
    [Serializable]
    [IsImmutable]
    public class InkFormulation
    {
        public InkFormulation(string inkName, double percentage)
        {
            InkName = inkName;
            Percentage = percentage;
        }

        public string InkName { get; private set; }

        public double Percentage { get; private set; }


        public override string ToString()
        {
            return string.Format("InkName: {0}, Percentage: {1}", InkName, Percentage);
        }

        public string PercentageDisplay
        {
            get
            {
                // Percentage is shown as stored, with no scaling, so 12.5 becomes "12.5%" in
                // cultures that use a dot for decimals.
                return string.Format("{0}%",Percentage);      
            }
        }
    }
}
