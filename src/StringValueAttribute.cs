/*
 * A custom attribute that carries one fixed string: the constructor sets it and Value reads it
 * back, for example to attach text to an enum member.
 */
using System;

namespace Symelor.Framework.Toolbox
{
    public class StringValueAttribute : System.Attribute
    {
        private string _value;
        public StringValueAttribute(string value)
        {

            _value = value;

        }
        /// <summary>
        /// Retrieve the string value assigned with this attribute, for example:
        /// [StringValue("Pending")]
        /// TransPending = 1
        /// </summary>
        public string Value
        {
            get 
            { 
                return _value; 
            }
        }

    }
}
