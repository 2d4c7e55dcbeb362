/*
 * Immutable event payload carrying a WhaleActionType. Its setter is private, and FireTrain is the
 * only enum value.
 */
using System;

public class WhaleActionEventArgs : EventArgs
{
    private WhaleActionType whaleAction;

    public WhaleActionEventArgs(WhaleActionType val)
    {
        WhaleAction = val;
    }

    public WhaleActionType WhaleAction
    {
        get { return whaleAction; }
        private set { whaleAction = value; }
    }

    public enum WhaleActionType
    {
        FireTrain
    }
}
