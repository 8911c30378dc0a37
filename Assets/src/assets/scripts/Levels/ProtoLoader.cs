/*
 * Loads a TextAsset from Resources and deserializes its bytes into type T with one shared
 * GameDataSerializer, returning default(T) when the asset is missing.
 */
using UnityEngine;
using System.IO;
using ProtoBuf;

public static class ProtoLoader {

    static GameDataSerializer m_serializer = new GameDataSerializer();
    
    public static T loadObjectFromResources<T> (string resourcePath){
        TextAsset asset = (TextAsset) Resources.Load (resourcePath , typeof(TextAsset));
        if (asset == null) return default(T);

        using (MemoryStream stream = new MemoryStream(asset.bytes))
        {
            return (T) m_serializer.Deserialize(stream, null, typeof(T));
        }
    }
}
