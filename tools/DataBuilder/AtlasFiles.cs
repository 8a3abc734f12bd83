using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text.Json;

/// <summary>
/// The element atlases (ElementAtlasCache.GetAtlas, IAtlas.Load): each is written with the game's
/// own IAtlas.Save from a JSON file whose fields are the atlas's own, by name: version, layer,
/// orderInLayer, packageImage, normalMaps, sprites (collideRect {x,y,w,h}, beAttackRect {A,B,C,D},
/// normalMapIndex, layerOrder) and actions (name, type, id, range, frameTime, backSwing,
/// pauseFrame, pauseFrameTime, cycleFrame, cycleFrameTime, skipFrames, tosts, combines ...).
/// "kind" names the atlas class (ActorAtlas, WeaponAtlas). A VInt2 or VInt3 is written [x, y] or
/// [x, y, z]; an enum by its member's name; a tost takes its class from its "type". Frame indexes
/// in an action (pauseFrame, backSwing, cycleFrame) count from the action's first frame, as
/// IAtlasAction.Save expects; -1 means none.
/// </summary>
public static class AtlasFiles
{
    public static byte[] BuildAtlas(string json, string source)
    {
        using JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
        JsonElement root = doc.RootElement;
        string kind = root.TryGetProperty("kind", out JsonElement k) ? k.GetString() : "ActorAtlas";
        Type type = typeof(IAtlas).Assembly.GetType(kind);
        if (type == null || !typeof(IAtlas).IsAssignableFrom(type))
        {
            throw new InvalidDataException(source + ": no atlas class " + kind);
        }
        IAtlas atlas = (IAtlas)Activator.CreateInstance(type);
        foreach (JsonProperty p in root.EnumerateObject())
        {
            switch (p.Name)
            {
                case "kind":
                    break;
                case "actions":
                    atlas.CreateActions(p.Value.GetArrayLength());
                    for (int i = 0; i < atlas.actions.Length; i++)
                    {
                        atlas.actions[i] = (IAtlasAction)Fill(atlas.CreateAction(), p.Value[i], source);
                    }
                    break;
                case "sprites":
                    atlas.CreateSprites(p.Value.GetArrayLength());
                    for (int i = 0; i < atlas.sprites.Length; i++)
                    {
                        atlas.sprites[i] = (ISprite)Fill(atlas.CreateSprite(), p.Value[i], source);
                    }
                    break;
                default:
                    SetField(atlas, p, source);
                    break;
            }
        }
        ByteArray ba = new ByteArray(1024 + json.Length * 8);
        atlas.Save(ba);
        ba.Resize();
        return ba.bt;
    }

    static object Fill(object target, JsonElement value, string source)
    {
        foreach (JsonProperty p in value.EnumerateObject())
        {
            SetField(target, p, source);
        }
        return target;
    }

    static void SetField(object target, JsonProperty p, string source)
    {
        FieldInfo f = target.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
        if (f == null)
        {
            throw new InvalidDataException(source + ": " + target.GetType().Name + " has no field " + p.Name);
        }
        f.SetValue(target, Convert(p.Value, f.FieldType, source));
    }

    static object Convert(JsonElement v, Type type, string source)
    {
        if (type == typeof(string)) return v.GetString();
        if (type == typeof(int)) return v.GetInt32();
        if (type == typeof(float)) return v.GetSingle();
        if (type == typeof(bool)) return v.GetBoolean();
        if (type.IsEnum) return Enum.Parse(type, v.GetString());
        if (type == typeof(VInt2)) return new VInt2(v[0].GetInt32(), v[1].GetInt32());
        if (type == typeof(VInt3)) return new VInt3 { x = v[0].GetInt32(), y = v[1].GetInt32(), z = v[2].GetInt32() };
        if (type.IsArray)
        {
            Type element = type.GetElementType();
            Array a = Array.CreateInstance(element, v.GetArrayLength());
            for (int i = 0; i < a.Length; i++)
            {
                JsonElement e = v[i];
                object item = element == typeof(ITost)
                    ? Fill(ITost.Create(Enum.Parse<ActionTostType>(e.GetProperty("type").GetString())), e, source)
                    : Convert(e, element, source);
                a.SetValue(item, i);
            }
            return a;
        }
        if (v.ValueKind == JsonValueKind.Object)
        {
            return Fill(Activator.CreateInstance(type), v, source);
        }
        throw new InvalidDataException(source + ": no " + type.Name + " can be written as " + v);
    }
}
