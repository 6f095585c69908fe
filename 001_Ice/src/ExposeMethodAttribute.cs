/*
 * Declares an attribute with no data that can only mark methods.
 */
using System;

namespace Ice
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ExposeMethodAttribute : System.Attribute
    { 
        public ExposeMethodAttribute()
        {
        } 
    }    
}
