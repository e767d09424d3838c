/*
 * Defines a fixed set of vendor values as shared static instances, each pairing an integer id with
 * a display string, and lists them in Vendors so callers can enumerate them. Instances compare and
 * hash by id alone, so any two objects with the same id are interchangeable. parseFromString maps
 * free text onto one of the shared instances by its first letter.
 */
using System;
using System.Collections.Generic;

namespace DeviceLib
{
    public sealed class DeviceVendor
    {
        /// <summary>
        /// These strings are declared before the instances below because static field initializers
        /// run in textual order; moved after them, each instance would capture a null display
        /// string.
        /// </summary>
        public static readonly string UNKNOWN_STRING = "Autodetectar";
        public static readonly string FENDATOR_STRING = "Fendator";
        public static readonly string XSECURITY_STRING = "XSecurity";
        public static readonly string COMPOSITE_STRING = "Composite";
        public static readonly string UNIVIEW_STRING = "Uniview";
        public static readonly string EZVIZ_STRING = "Ezviz";
        public static readonly string FENDATOR_SMART_STRING = "FendatorSmart";

        public static readonly DeviceVendor UNKNOWN = new DeviceVendor(-1, UNKNOWN_STRING);
        public static readonly DeviceVendor FENDATOR = new DeviceVendor(0, FENDATOR_STRING);
        public static readonly DeviceVendor XSECURITY = new DeviceVendor(1, XSECURITY_STRING);
        public static readonly DeviceVendor COMPOSITE = new DeviceVendor(2, COMPOSITE_STRING);
        public static readonly DeviceVendor UNIVIEW = new DeviceVendor(5, UNIVIEW_STRING);        
        public static readonly DeviceVendor EZVIZ = new DeviceVendor(6, EZVIZ_STRING);
        public static readonly DeviceVendor FENDATOR_SMART = new DeviceVendor(7, FENDATOR_SMART_STRING);

        /// <summary>
        /// Holds the instances in declaration order starting with the unknown value, so index 0 is
        /// the id -1 entry rather than id 0.
        /// </summary>
        public static readonly List<DeviceVendor> Vendors = new List<DeviceVendor>() { UNKNOWN, FENDATOR, XSECURITY, COMPOSITE, UNIVIEW, EZVIZ, FENDATOR_SMART };

        private string vendorString;
        private int vendor;
        
        /// <summary>
        /// Produces an object equal to UNKNOWN (id -1) by copying its fields; static initialization
        /// completes before any instance constructor runs, so UNKNOWN is already set here.
        /// </summary>
        public DeviceVendor()            
        {
            this.vendor = UNKNOWN.vendor;
            this.vendorString = UNKNOWN.vendorString;
        }

        /// <summary>
        /// Private, so outside code can only obtain the listed ids or the unknown copy from the
        /// public constructor.
        /// </summary>
        private DeviceVendor(int aVendorId, string aVendorString)
        {
            this.vendor = aVendorId;
            this.vendorString = aVendorString;
        }

        public static DeviceVendor parseFromString(string aVendor)
        {
            // Only the first letter is checked, so "Sony" maps to FENDATOR and an empty string maps
            // to UNKNOWN; a null argument throws.
            if (aVendor.StartsWith("s", StringComparison.CurrentCultureIgnoreCase))
                return DeviceVendor.FENDATOR;
            else if (aVendor.StartsWith("x", StringComparison.CurrentCultureIgnoreCase))
                return DeviceVendor.XSECURITY;
            else if (aVendor.StartsWith("c", StringComparison.CurrentCultureIgnoreCase))
                return DeviceVendor.COMPOSITE;
            else if (aVendor.StartsWith("u", StringComparison.CurrentCultureIgnoreCase))
                return DeviceVendor.UNIVIEW;
            else
                return DeviceVendor.UNKNOWN;
        }

        /// <summary>
        /// Equality uses the id only, so an instance from the public constructor equals UNKNOWN.
        /// The == operator is not overloaded and still compares references.
        /// </summary>
        public override bool Equals(object obj)
        {
            DeviceVendor rv = obj as DeviceVendor;
            return (rv == null) ? false : (this.vendor == rv.vendor);
        }

        public bool Equals(DeviceVendor obj)
        {
            return (obj == null) ? false : (this.vendor == obj.vendor);
        }

        public override string ToString()
        {
            return this.vendorString;
        }

        /// <summary>
        /// Returning the id keeps hashing consistent with Equals, so equal vendors land in the same
        /// dictionary bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return this.vendor;
        }
    }
}
