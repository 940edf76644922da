/*
 * Holds an open target that is either a destination array or an action dictionary, and lets
 * callers read or repoint the page reference inside it. GetDestinationPageRef and
 * UpdateDestinationPageRef look only at the first element of the destination, or of the action's
 * /D array, and act only when that element is an indirect reference. ToPdf returns the destination
 * when set, else the action, else a PDF null.
 */
using System;

namespace iTextSharp.text.pdf
{
    /**
    * A PdfOpenAction defines either a PdfDestination (so it points to a certain page),
    * or a PdfAction (e.g. a JavaScript action).
    */

    public class PdfOpenAction : PdfObject
    {

        // membervariables

        private PdfDestination destination;
        private PdfAction action;


        // constructors

        /**
        * Constructs a new PdfOpenAction.
        */

        public PdfOpenAction() : this(0)
        {
        }

        public PdfOpenAction(int type) : base(type)
        {
        }

        public PdfOpenAction(int type, string content) : base(type, content)
        {
        }

        public PdfOpenAction(int type, byte[] bytes) : base(type, bytes)
        {
        }

        // methods

        public PdfDestination Destination
        {
            get => destination;
            set => destination = value;
        }

        public PdfAction Action
        {
            get => action;
            set => action = value;
        }

        public PrIndirectReference GetDestinationPageRef()
        {
            if (Destination != null)
            {
                // The first element holds the page of an explicit destination; if it is a direct
                // value rather than an indirect reference, null is returned.
                if (Destination.ArrayList[0].IsIndirect())
                    return (PrIndirectReference)Destination.ArrayList[0];
                else
                    return null;
            }
            else if (Action != null)
            {
                // /D holds the action's destination; a value that is not an array, such as a named
                // destination, yields null.
                PdfObject o = Action.Get(PdfName.D);
                if (o == null)
                    return null;
                else if (o.IsArray() && ((PdfArray)o).ArrayList[0].IsIndirect())
                    return (PrIndirectReference)((PdfArray)o).ArrayList[0];
                else
                    return null;
            }
            else
                return null;
        }

        public void UpdateDestinationPageRef(PrIndirectReference newRef)
        {
            if (Destination != null)
            {
                if (Destination.ArrayList[0].IsIndirect())
                {
                    // Removing and then adding at the front swaps only the page slot and keeps the
                    // remaining elements in their order.
                    Destination.ArrayList.RemoveAt(0);
                    Destination.AddFirst(newRef);
                }
            }
            // This is not an else branch, so when both a destination and an action are set, both
            // are repointed.
            if (Action != null)
            {
                PdfObject o = Action.Get(PdfName.D);
                if (o != null && o.IsArray())
                {
                    if (((PdfArray)o).ArrayList[0].IsIndirect())
                    {
                        ((PdfArray)o).ArrayList.RemoveAt(0);
                        ((PdfArray)o).AddFirst(newRef);
                    }
                }
            }
        }

        /// <summary>
        /// The destination wins over the action when both are set, the same order the getter uses.
        /// </summary>
        public PdfObject ToPdf()
        {
            if (Destination != null)
                return Destination;
            else if (Action != null)
                return Action;
            else
                return new PdfNull();
        }
    }    // class PdfOpenAction
}
