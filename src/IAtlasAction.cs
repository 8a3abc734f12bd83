/*
 * Base record for one atlas action: its id, the id of the action that follows it, key, frame size,
 * frame rate and loop flag. They are saved and loaded in one fixed field order, which subclasses
 * extend after calling base.
 */
using System;

[Serializable]
public class IAtlasAction
{
    public int id;
    public int nextActionId;
    public string key;
    /// <summary>
    /// The default size is one more than AtlasTool.ONCE_FRAME_LENGHT until Load replaces it.
    /// </summary>
    public int size = AtlasTool.ONCE_FRAME_LENGHT + 1;
    public int frameRate;
    public bool loop;

    public virtual void Save(ByteArray ba)
    {
        ba.Write(id);
        ba.Write(nextActionId);
        ba.Write(key);
        ba.Write(size);

        ba.Write(frameRate);
        ba.Write(loop);
    }

    public virtual void Load(ByteArray ba, int version)
    {
        id = ba.Read_int();
        nextActionId = ba.Read_int();
        key = ba.Read_string();
        size = ba.Read_int();

        frameRate = ba.Read_int();
        loop = ba.Read_bool();
    }
}
