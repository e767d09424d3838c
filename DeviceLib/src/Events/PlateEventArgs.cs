/*
 * Event data holding a list of byte and char-array pairs, exposed through the getter-only
 * Changeset property.
 */
using System;
using System.Collections.Generic;

namespace DeviceLib.Events
{
    public class PlateEventArgs : EventArgs
    {
        private List<Tuple<byte, char[]>> changeset;
        public List<Tuple<byte, char[]>> Changeset { get => changeset; }
        public PlateEventArgs(List<Tuple<byte, char[]>> changeset)
        {
            // Keeps the caller's list itself rather than a copy, so later edits to it show through
            // Changeset.
            this.changeset = changeset;
        }
    }
}
