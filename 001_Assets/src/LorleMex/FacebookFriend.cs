using System.Collections.Generic;
using UnityEngine;

internal static class ProfileUtility
{
    public static bool Contains(this List<LorleMex.FacebookFriend> list, string id)
    {
        foreach (var item in list)
        {
            if (item.FBId.Equals(id))
                return true;
        }

        return false;
    }

    public static List<string> GetIds(this List<LorleMex.FacebookFriend> list)
    {
        List<string> temp = new List<string>();

        foreach (var item in list)
        {
            temp.Add(item.FBId);
        }

        return temp;
    }

    public static List<string> Trim(this List<string> list, int start, int end)
    {
        if (end > list.Count)
        {
            Debug.LogError("Index out of range");
            return null;
        }

        List<string> result = new List<string>();
        for (int i = start; i < end; i++)
        {
            result.Add(list[i]);
        }

        return result;
    }
}

namespace LorleMex
{
#if PROTOBUF
    [ProtoBuf.ProtoContract]
#endif
    public class FacebookFriend
    {

        #region Fields with tag number 1-14
#if PROTOBUF
        [ProtoBuf.ProtoMember(1)]
#endif
        public string FBId;

#if PROTOBUF
        [ProtoBuf.ProtoMember(2)]
#endif
        public string ProfileId;

#if PROTOBUF
        [ProtoBuf.ProtoMember(3)]
#endif
        public string FBName;

#if PROTOBUF
        [ProtoBuf.ProtoMember(4)]
#endif
        public string FBPhotoUrl;

#if PROTOBUF
        [ProtoBuf.ProtoMember(5)]
#endif
        public int LastHood;

#if PROTOBUF
        [ProtoBuf.ProtoMember(6)]
#endif
        public int LastHoodPerformance;

#if PROTOBUF
        [ProtoBuf.ProtoMember(7)]
#endif
        public int LastGarage;

#if PROTOBUF
        [ProtoBuf.ProtoMember(8)]
#endif
        public int LastGaragePerformance;

#if PROTOBUF
        [ProtoBuf.ProtoMember(9)]
#endif
        public int LastGame;

#if PROTOBUF
        [ProtoBuf.ProtoMember(10)]
#endif
        public int LastGamePerformance;

#if PROTOBUF
        [ProtoBuf.ProtoMember(11)]
#endif
        public int TotalPerformance;

#if PROTOBUF
        [ProtoBuf.ProtoMember(12)]
#endif
        public byte[] Photo;

#if PROTOBUF
        [ProtoBuf.ProtoMember(13)]
#endif
        public int photoWidth = 0;
#if PROTOBUF
        [ProtoBuf.ProtoMember(14)]
#endif
        public int photoHeight = 0;
        #endregion Fields with tag number 1-14

        public int order;
        public int Trophies;
        public int League;

        public UnityEngine.Texture2D photoTexture;

        #region Methods

        public void SetPhotoTo(UITextureDynamic icon)
        {
            if (icon == null)
                return;

            if (!string.IsNullOrEmpty(this.FBId))
            {
                UISpritDynamic spr = icon.gameObject.GetComponent<UISpritDynamic>();
                if (spr != null)
                    GameObject.DestroyImmediate(spr);

                if (photoTexture == null)
                {
                    Manager.Instance.StartCoroutine(FBUtil.GetPictureTexture(this.FBId, 64, 64,null,true,
                        (t) =>
                        {
                            icon.enabled = false;
                            icon.File = string.Empty;
                            icon.atlasName = string.Empty;
                            icon.SetTexture(t);
                            icon.enabled = true;
                            photoTexture = t;
                        }));
                }
                else
                {
                    icon.SetTexture(photoTexture);
                }
            }
            else
            {
                UITexture tx = icon.gameObject.GetComponent<UITexture>();
                if (tx != null)
                    GameObject.DestroyImmediate(tx);

                icon.enabled = false;
                icon.File = "facebook";
                icon.enabled = true;
            }
        }

        public GameRules.Leauge GetLeauge()
        {
            return GameRules.GetLeagueByID(this.League);
        }
        #endregion Methods
    }

}
