/*
 * Plain serializable record of a line: three uint identifiers and three System.Windows.Point
 * positions, each behind a getter and setter with no validation or change notification.
 */
using System;
using System.Windows;

namespace DSP.Models
{
    [Serializable]
    public class Line
    {
        uint id, startId, endId;

        public uint ID
        {
            get { return id; }
            set { id = value; }
        }

        public uint StartID
        {
            get { return startId; }
            set { startId = value; }
        }

        public uint EndID
        {
            get { return endId; }
            set { endId = value; }
        }

        /// <summary>
        /// Point is a struct, so the properties hand out copies. To move an end, assign a whole new
        /// Point rather than changing X or Y on the returned value.
        /// </summary>
        Point ptStart, ptEnd, ptElement;

        public Point PtStart
        {
            get { return ptStart; }
            set { ptStart = value; }
        }
 
        public Point PtEnd
        {
            get { return ptEnd; }
            set { ptEnd = value; }
        }

        public Point PtElement
        {
            get { return ptElement; }
            set { ptElement = value; }
        }
    }
}
