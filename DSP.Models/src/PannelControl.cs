/*
 * Abstract base for panel controls, holding only a public Name field.
 */
using System;

namespace DSP.Models
{
    public abstract class PannelControl
    {
        public String Name;
    }
   
}
