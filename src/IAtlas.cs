/*
 * Base container for an atlas: its actions, sprites, image names, normal-map names and a list of
 * resource records, with a version number written first. Save writes each list as a count followed
 * by its items, and Load reads them back in that order. For each element Load calls the
 * overridable CreateAction and CreateSprite factories, so subclasses load their own action and
 * sprite types, and it passes the version to every action. Resource records are saved and loaded
 * through ProtoResEditeSaveLoader, and a second loader is used when no saved records are found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class IAtlas
{
    //每种图集的版本控制 避免兼容性问题
    public int version = 0;

    public IAtlasAction[] actions = Array.Empty<IAtlasAction>();
    public ISprite[] sprites = Array.Empty<ISprite>();
    public string[] packageImage = Array.Empty<string>();
    public string[] normalMaps = Array.Empty<string>();
    public List<IProtoRes> protoResources = new();

    public virtual string GetResPath(int index)
    {
        // The base path is the raw image name, and subclasses prepend their folder.
        return packageImage[index];
    }

    public virtual string GetNormalMapPath(int index)
    {
        return string.Empty;
    }

    public bool CheckNormalMap(int index)
    {
        // True only for an in-range index whose name is not empty.
        return index >= 0 && normalMaps.Length > index && normalMaps[index].Length > 0;
    }

    public virtual void CreateActions(int length)
    {
        actions = new IAtlasAction[length];
    }

    public virtual IAtlasAction CreateAction()
    {
        return new IAtlasAction();
    }

    public virtual ISprite CreateSprite()
    {
        return new ISprite();
    }

    public virtual void CreateSprites(int length)
    {
        sprites = new ISprite[length];
    }

    #region 实体资源相关

    //存储不同对象中的同一类资源
    public static void ApplyIProtoResource(List<IProtoRes> listProtoRes, ObjectPool.IProtoRes protoRes)
    {
        // Merges by Index and keeps the larger Amount. If the list holds {5: 2} and protoRes
        // brings {5: 3, 7: 1}, the list becomes {5: 3, 7: 1}. New entries are added as copies.
        for (var r = 0; r < protoRes.ProtoResources.Count; r++)
        {
            var matchRes = listProtoRes.Find(x => x.Index == protoRes.ProtoResources[r].Index);
            if (matchRes != null)
            {
                matchRes.Amount = Mathf.Max(matchRes.Amount, protoRes.ProtoResources[r].Amount);
            }
            else
            {
                listProtoRes.Add(protoRes.ProtoResources[r].Copy());
            }
        }
    }

    #endregion

    #region 读取转换

    public virtual void Save(ByteArray ba)
    {
        ba.Write(version);

        ba.Write(actions.Length);
        for (var i = 0; i < actions.Length; i++) actions[i].Save(ba);

        ba.Write(sprites.Length);
        for (var i = 0; i < sprites.Length; i++) sprites[i].Save(ba);

        ba.Write(packageImage.Length);
        for (var i = 0; i < packageImage.Length; i++) ba.Write(packageImage[i]);

        ba.Write(normalMaps.Length);
        for (var i = 0; i < normalMaps.Length; i++) ba.Write(normalMaps[i]);

        // Resource records go last, after the normal-map names.
        ProtoResEditeSaveLoader.SaveProtoResData(ba, protoResources);
    }

    public virtual void Load(ByteArray ba)
    {
        version = ba.Read_int();

        actions = new IAtlasAction[ba.Read_int()];
        for (var i = 0; i < actions.Length; i++)
        {
            // Elements come from the factory, so an ActorAtlas gets ActorAction instances that
            // also read their combines.
            actions[i] = CreateAction();
            actions[i].Load(ba, version);
        }


        sprites = new ISprite[ba.Read_int()];
        for (var i = 0; i < sprites.Length; i++)
        {
            sprites[i] = CreateSprite();
            sprites[i].Load(ba);
        }

        packageImage = new string[ba.Read_int()];
        for (var i = 0; i < packageImage.Length; i++) packageImage[i] = ba.Read_string();

        normalMaps = new string[ba.Read_int()];
        for (var i = 0; i < normalMaps.Length; i++) normalMaps[i] = ba.Read_string();

        //非零值直接返回实体资源编辑时保存的类数据
        if (ProtoResEditeSaveLoader.LoadProtoResData(ba, protoResources))
            return;

        //如果加载返回0，说明当前类并未序列化过资源id集合，可能就是旧的资源导致，那么通过之前的方法推断

        protoResources.Clear();

        //把编辑过程中读到的值算出一个数组赋值给模型类
        ProtoResEditeSaveLoader.EditorLoadProtoResData(ba, protoResources);
    }

    #endregion
}
