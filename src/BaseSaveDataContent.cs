/*
 * Abstract serializable root of the save data versions; each version supplies its own
 * InitDataContent.
 */
using System;

[Serializable]
public abstract class BaseSaveDataContent : ISaveDataContent
{
    protected BaseSaveDataContent()
    {
    }

    public abstract void InitDataContent();
}
