/*
 * Base class for tutorial steps. Subclasses implement Show and Hide and call the protected helpers
 * to raise ItemShown and ItemHidden when each animation has finished, which the tutorial
 * controller waits on.
 */
using System;
using UnityEngine;

public abstract class TutorialItem : MonoBehaviour
{
    #region Events

    public event EventHandler ItemShown;

    public event EventHandler ItemHidden;

    #endregion Events

    #region Public methods

    public abstract void Show();

    public abstract void Hide();

    #endregion Public methods

    #region Protected methods

    protected void InvokeItemShown()
    {
        if (ItemShown != null)
            ItemShown(this, new EventArgs());
    }

    protected void InvokeItemHidden()
    {
        if (ItemHidden != null)
            ItemHidden(this, new EventArgs());
    }

    #endregion Protected methods
}
