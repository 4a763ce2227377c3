/*
 * Keeps a serializable list of saved window placements and moves them between WinForms forms and
 * the list. Entries are keyed by ClassName, which holds either the form type's short Name or an id
 * supplied by the caller. AddLocation stores a form's current location, size and state.
 * UpdateFormStatus finds the entry through GetLastLocation and applies it, falling back to a
 * default position when the data is unusable or anything throws.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Forms;
using GalvoTra.Common;
using System.Drawing;

namespace GalvoTra.BE
{
    
    
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class WindowPositions : List<WindowPosition>
    {
        /// <summary>
        /// Returns the first entry whose ClassName equals the runtime type's short Name, so forms
        /// with the same class name in different namespaces share one entry. The result is the
        /// list's own instance, not a copy. When nothing matches, or theForm is null and GetType
        /// throws, a new WindowPosition at (0,0) in Normal state is returned instead.
        /// </summary>
        public WindowPosition GetLastLocation(object theForm)
        {
            try
            {
                foreach (WindowPosition winPos in this)
                {
                    if (theForm.GetType().Name == winPos.ClassName)
                    {
                        return winPos;
                    }
                }
                return new WindowPosition();
            }
            catch
            {
                return new WindowPosition();
            }
        }
        /// <summary>
        /// Performs the same lookup keyed by the given id. A string-typed argument binds to this
        /// overload rather than the object one, which would compare against the type name String.
        /// </summary>
        public WindowPosition GetLastLocation(string formId)
        {
            try
            {
                foreach (WindowPosition winPos in this)
                {
                    if (formId == winPos.ClassName)
                    {
                        return winPos;
                    }
                }
                return new WindowPosition();
            }
            catch
            {
                return new WindowPosition();
            }
        }
        /// <summary>
        /// Updates the first entry for the form's type name in place, or appends a new entry, so
        /// repeated calls keep one entry per type name. Any exception, such as one from a null
        /// form, is swallowed and the call simply returns.
        /// </summary>
        public void AddLocation(Form theForm)
        {
            try
            {
                foreach (WindowPosition winPos in this)
                {
                    if (theForm.GetType().Name == winPos.ClassName)
                    {
                        winPos.Location = theForm.Location;
                        winPos.FormSize = theForm.Size;
                        winPos.WinState = theForm.WindowState;
                        return;
                    }
                }
                WindowPosition newLocation = new WindowPosition();
                newLocation.ClassName = theForm.GetType().Name;
                newLocation.Location = theForm.Location;
                newLocation.FormSize = theForm.Size;
                newLocation.WinState = theForm.WindowState;
                this.Add(newLocation);
            }
            catch
            {
                // No exception handling here
            }
        }
        /// <summary>
        /// Works like the form-keyed overload but keys the entry by formId, so several instances of
        /// one form class can be stored under different ids.
        /// </summary>
        public void AddLocation(Form theForm, string formId)
        {
            try
            {
                foreach (WindowPosition winPos in this)
                {
                    if (formId  == winPos.ClassName)
                    {
                        winPos.Location = theForm.Location;
                        winPos.FormSize = theForm.Size;
                        winPos.WinState = theForm.WindowState;
                        return;
                    }
                }
                WindowPosition newLocation = new WindowPosition();
                newLocation.ClassName = formId;
                newLocation.Location = theForm.Location;
                newLocation.FormSize = theForm.Size;
                newLocation.WinState = theForm.WindowState;
                this.Add(newLocation);
            }
            catch
            {
                // No exception handling here
            }
        }
        public void UpdateFormStatus(Form theForm)
        {
            WindowPosition location;
            try
            {
                location = this.GetLastLocation(theForm);
                // A saved Maximized state takes priority: the form is maximized, and the saved
                // location and size are not applied.
                if (location.WinState == FormWindowState.Maximized)
                {
                    theForm.WindowState = FormWindowState.Maximized;
                }
                else
                {
                    // Both coordinates must be non-zero before anything is restored. The (0,0) of
                    // a not-found entry, and also a real saved spot such as (0, 300), leave the
                    // form where it already is.
                    if (location.Location.X != 0)
                    {
                        if (location.Location.Y != 0)
                        {
                            // If Functions.IsOnScreen rejects the saved point, the form is moved
                            // to (50, 50) in Normal state instead.
                            if (Functions.IsOnScreen(location.Location))
                            {
                                theForm.Location = location.Location;
                                // The size is restored only for resizable borders, so fixed-size
                                // forms keep their designed size.
                                if (theForm.FormBorderStyle == FormBorderStyle.Sizable || theForm.FormBorderStyle == FormBorderStyle.SizableToolWindow)
                                {
                                    theForm.Size = location.FormSize;
                                }
                                theForm.WindowState = location.WinState;
                            }
                            else
                            {
                                theForm.Location = new Point(50, 50);
                                theForm.WindowState = FormWindowState.Normal;
                            }
                        }
                    }
                }
            }
            catch
            {
                // On any exception, the form is placed at (50, 50) in Normal state. Resizable
                // forms also shrink to MinimumSize when both of its dimensions are positive. An
                // exception raised inside this handler is not caught.
                theForm.Location = new Point(50, 50);
                if (theForm.FormBorderStyle == FormBorderStyle.Sizable || theForm.FormBorderStyle == FormBorderStyle.SizableToolWindow)
                {
                    if (theForm.MinimumSize.Width > 0)
                    {
                        if (theForm.MinimumSize.Height > 0)
                        {
                            theForm.Size = theForm.MinimumSize;
                        }
                    }
                }
                theForm.WindowState = FormWindowState.Normal;
            }
        }
        /// <summary>
        /// Applies the same restore rules as the form-keyed overload, but finds the entry by formId
        /// instead of the form's type name.
        /// </summary>
        public void UpdateFormStatus(Form theForm, string formId)
        {
            WindowPosition location;
            try
            {
                location = this.GetLastLocation(formId);
                if (location.WinState == FormWindowState.Maximized)
                {
                    theForm.WindowState = FormWindowState.Maximized;
                }
                else
                {
                    if (location.Location.X != 0)
                    {
                        if (location.Location.Y != 0)
                        {
                            if (Functions.IsOnScreen(location.Location))
                            {
                                theForm.Location = location.Location;
                                if (theForm.FormBorderStyle == FormBorderStyle.Sizable || theForm.FormBorderStyle == FormBorderStyle.SizableToolWindow)
                                {
                                    theForm.Size = location.FormSize;
                                }
                                theForm.WindowState = location.WinState;
                            }
                            else
                            {
                                theForm.Location = new Point(50, 50);
                                theForm.WindowState = FormWindowState.Normal;
                            }
                        }
                    }
                }
            }
            catch
            {
                theForm.Location = new Point(50, 50);
                if (theForm.FormBorderStyle == FormBorderStyle.Sizable || theForm.FormBorderStyle == FormBorderStyle.SizableToolWindow)
                {
                    if (theForm.MinimumSize.Width > 0)
                    {
                        if (theForm.MinimumSize.Height > 0)
                        {
                            theForm.Size = theForm.MinimumSize;
                        }
                    }
                }
                theForm.WindowState = FormWindowState.Normal;
            }
        }        
    }    
}
