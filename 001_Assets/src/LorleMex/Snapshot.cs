/*
 * Holds a player's saved game state as a protobuf-net contract, with a versioned base type whose
 * conversion methods turn any stored version into the current SnapshotV0. Besides currencies,
 * progress and counters, it keeps cars and drivers in arrays that are addressed by index.
 * CalculateFindMatchPlayingTeam picks the team and records it in PlayingCars and PlayingDrivers.
 * ReduceSize and FixArrayIndexes then rely on those index lists to blank out the unused slots, or
 * to spread a packed array back out to those positions. Other helpers convert the snapshot to
 * bytes or to a ProfileV0, and show the player's photo on a UI texture, caching any downloaded
 * Facebook picture in memory.
 */
using System;
using System.IO;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using ProtoBuf;

namespace LorleMex {
    /// <summary>
    /// ProtoInclude tag 1 encodes a SnapshotV0 as a field of the base message, so data written
    /// through Snapshot can be read back as the right subtype.
    /// </summary>
    [ProtoContract, ProtoInclude(1, typeof(SnapshotV0))]
    public abstract class Snapshot {
        /// <summary>
        /// Both conversions return the current version, so callers can load any stored version and
        /// work with SnapshotV0 only.
        /// </summary>
        public abstract SnapshotV0 ToLastVersion();

        public abstract SnapshotV0 ToV0();
    }

    [ProtoContract]
    [System.Serializable]
    public class SnapshotV0 : Snapshot {
        /// <summary>
        /// protobuf-net matches fields by tag number and not by declaration order, so each tag must
        /// stay fixed and new fields need unused tags.
        /// </summary>
        [ProtoMember(1)]
        public string Name;
        [ProtoMember(2)]
        public string NickName;
        /// <summary>
        /// Revision, FuelHealTime and the other fields without a ProtoMember tag are left out by
        /// the protobuf-net contract.
        /// </summary>
        public int Revision;

        [ProtoMember(3)]
        public double XP;
        [ProtoMember(4)]
        public double Trophy;
        [ProtoMember(5)]
        public double Money;
        [ProtoMember(6)]
        public double Gems;
        [ProtoMember(7)]
        public double Fuel;
        [ProtoMember(8)]
        public double MaxFuel;
        public double FuelHealTime;

        [ProtoMember(9)]
        public CarV0[] Cars;
        [ProtoMember(10)]
        public int PrimaryCar;
        [ProtoMember(11)]
        public DriverItemV0[] Drivers;
        [ProtoMember(12)]
        public int PrimaryDriver;

        [ProtoMember(13)]
        public string[] NumberPlates;
        [ProtoMember(14)]
        public string CountryCode;
        [ProtoMember(15)]
        public string Description;

        [ProtoMember(16)]
        public string Photo;

        [ProtoMember(17)]
        public int NumOfWins;
        [ProtoMember(18)]
        public int NumOfLoses;

        [ProtoMember(21)]
        public int[] PlayingCars;
        [ProtoMember(22)]
        public int[] PlayingDrivers;

        [ProtoMember(33)]
        public int League;

        [ProtoMember(23)]
        public int LastHood;
        public double LastHoodPerformance;
        public int LastGarage;
        public double LastGaragePerformance;
        public int LastGame;
        public double LastGamePerformance;
        public double TotalPerformance;

        [ProtoMember(24)]
        public double Nitro;

        [ProtoMember(25)]
        public double SpecialFuel;

        [ProtoMember(26)]
        public string Gender;

        public double CompletedTutorial;
        public double TotalTutorial;
        public double LastAttackAt;

        [ProtoMember(27)]
        public string FBId;

        [ProtoMember(28)]
        public int LastUnlockedHood;

        [ProtoMember(29)]
        public int NumOfAttackWin;

        [ProtoMember(30)]
        public int NumOfDefenceWin;

        [ProtoMember(31)]
        public int NumOfAttackLose;

        [ProtoMember(32)]
        public int NumOfDefenceLose;

        /// <summary>
        /// Maps League onto bands: 0 or below gives 0, 1-4 gives 1, 5-10 gives 2, 11-15 gives 3,
        /// 16-19 gives 4, 20-22 gives 5, and anything higher gives 6. For example, League 12 gives
        /// 3.
        /// </summary>
        public int GetLeagueCategory() {
            if(League <= 0) return 0;
            else if(League <= 4) return 1;
            else if(League <= 10) return 2;
            else if(League <= 15) return 3;
            else if(League <= 19) return 4;
            else if(League <= 22) return 5;
            else return 6;
        }


        /// <summary>
        /// Holds a downloaded Facebook picture in memory only, since it has no ProtoMember tag.
        /// SetPhotoTo reuses it so the picture is not fetched again.
        /// </summary>
        private Texture2D fbPhoto;

        private void setEmptyFacebookTo(UITextureDynamic icon) {
            UITexture ut = icon.gameObject.GetComponent<UITexture>();
            if (ut != null) {
                MonoBehaviour.DestroyImmediate(ut);
            }
            icon.enabled = false;
            icon.File = "facebook";
            icon.enabled = true;
        }

        /// <summary>
        /// Skips empty slots and sorts the remaining cars by CPI, highest first. The list holds the
        /// same car objects as Cars, so changes made to them show in the snapshot.
        /// </summary>
        public List<CarV0> GetBestCars() {
            List<CarV0> output = new List<CarV0>();
            for (int i = 0; i < this.Cars.Length; i++) {
                if (this.Cars[i] != null) {
                    output.Add(this.Cars[i]);
                }
            }
            output.Sort(delegate (CarV0 x, CarV0 y) {
                return y.CPI.CompareTo(x.CPI);
            });
            return output;
        }

        public List<DriverItemV0> GetBestDrivers() {
            List<DriverItemV0> output = new List<DriverItemV0>();
            for (int i = 0; i < this.Drivers.Length; i++) {
                if (this.Drivers[i] != null) {
                    output.Add(this.Drivers[i]);
                }
            }
            output.Sort(delegate (DriverItemV0 x, DriverItemV0 y) {
                return y.CPI.CompareTo(x.CPI);
            });
            return output;
        }

        /// <summary>
        /// Returns the first slot whose entry is == to c, or -1 when Cars is null, empty or has no
        /// match.
        /// </summary>
        public int GetCarIndex(CarV0 c) {
            if (this.Cars == null || this.Cars.Length == 0) {
                return -1;
            }
            for (int i = 0; i < this.Cars.Length; i++) {
                if (this.Cars[i] == c) {
                    return i;
                }
            }
            return -1;
        }

        public int GetDriverIndex(DriverItemV0 d) {
            if (this.Drivers == null || this.Drivers.Length == 0) {
                return -1;
            }
            for (int i = 0; i < this.Drivers.Length; i++) {
                if (this.Drivers[i] == d) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Fills PlayingCars and PlayingDrivers with slot indexes for up to two of the highest-CPI
        /// cars, and returns how many were chosen. Example: cars A (CPI 90, no driver) and B (CPI
        /// 80, DriverIndex 2), with drivers D0 (50), D1 (70) and D2 (60). The driver list is sorted
        /// to D1, D2, D0, and D2 is removed because B holds it. A then gets D1, so PlayingDrivers
        /// becomes [1, 2].
        /// </summary>
        public int CalculateFindMatchPlayingTeam() {
            List<CarV0> bestCars = this.GetBestCars();
            List<DriverItemV0> bestDrivers = this.GetBestDrivers();
            int driverIndex = 0;
            int playingTeamSize = Math.Min(bestCars.Count, bestDrivers.Count);
            playingTeamSize = Math.Min(playingTeamSize, 2);
            // Drivers already assigned to a chosen car are removed first, so the same driver
            // cannot be handed to a second car below.
            for (int j = 0; j < playingTeamSize; j++) {
                if (bestCars[j].DriverIndex != -1) {
                    bestDrivers.Remove(this.Drivers[bestCars[j].DriverIndex]);
                }
            }
            for (int i = 0; i < playingTeamSize; i++) {
                if (bestCars[i].DriverIndex == -1) {
                    int actualDriverIndex = this.GetDriverIndex(bestDrivers[driverIndex]);
                    // This writes to the car object itself, so the assignment persists in Cars and
                    // not just in the team arrays.
                    bestCars[i].DriverIndex = actualDriverIndex;
                    driverIndex++;
                }
            }
            this.PlayingCars = new int[playingTeamSize];
            this.PlayingDrivers = new int[playingTeamSize];
            for (int j = 0; j < playingTeamSize; j++) {
                this.PlayingCars[j] = this.GetCarIndex(bestCars[j]);
                this.PlayingDrivers[j] = bestCars[j].DriverIndex;
            }
            return playingTeamSize;
        }

        /// <summary>
        /// Nulls every car and driver slot not listed in the playing arrays but keeps the array
        /// lengths, so the stored indexes stay valid. It needs PlayingCars to be set first, for
        /// example by CalculateFindMatchPlayingTeam.
        /// </summary>
        public void ReduceSize() {
            if (this.PlayingCars == null || this.PlayingCars.Length == 0) {
                return;
            }
            List<int> playingCarList = new List<int>();
            serverUtiles.AddRange(playingCarList, this.PlayingCars);
            for (int i = 0; i < this.Cars.Length; i++) {
                if (!playingCarList.Contains(i)) {
                    this.Cars[i] = null;
                }
            }
            List<int> playingDriverList = new List<int>();
            serverUtiles.AddRange(playingDriverList, this.PlayingDrivers);
            for (int j = 0; j < this.Drivers.Length; j++) {
                if (!playingDriverList.Contains(j)) {
                    this.Drivers[j] = null;
                }
            }
        }

        /// <summary>
        /// Reverses a packing in which only the playing items were kept, in ascending order of
        /// their playing index. Each array is widened to the largest playing index plus one, and
        /// every item is put back at its index. Example: PlayingCars [5, 2] with Cars [c2, c5]. The
        /// new length is 6, the sorted indexes are [2, 5], so slot 2 gets c2, slot 5 gets c5 and
        /// the other slots are null.
        /// </summary>
        public void FixArrayIndexes() {
            if (this.PlayingCars == null || this.PlayingCars.Length == 0) {
                return;
            }
            // Starting at 0 means negative entries such as -1 never widen the array.
            int maxCarValue = 0;
            for (int j = 0; j < this.PlayingCars.Length; j++) {
                if (this.PlayingCars[j] > maxCarValue) {
                    maxCarValue = this.PlayingCars[j];
                }
            }
            int maxDriverValue = 0;
            for (int k = 0; k < this.PlayingDrivers.Length; k++) {
                if (this.PlayingDrivers[k] > maxDriverValue) {
                    maxDriverValue = this.PlayingDrivers[k];
                }
            }
            // Widening happens only when some playing index falls outside the current array, so a
            // snapshot that is already full-sized is left unchanged.
            if (this.Cars != null && maxCarValue >= this.Cars.Length) {
                CarV0[] backupCars = this.Cars;
                this.Cars = new CarV0[maxCarValue + 1];
                List<int> playingCarList = new List<int>();
                serverUtiles.AddRange(playingCarList, this.PlayingCars);
                List<int> backupPlayingCarList = new List<int>();
                serverUtiles.AddRange(backupPlayingCarList, this.PlayingCars);
                backupPlayingCarList.Sort(delegate (int x, int y) {
                    return x.CompareTo(y);
                });
                for (int i = 0; i < maxCarValue + 1; i++) {
                    if (playingCarList.Contains(i)) {
                        int indexOfBackupPlayingCarList = backupPlayingCarList.IndexOf(i);
                        this.Cars[i] = backupCars[indexOfBackupPlayingCarList];
                    } else {
                        this.Cars[i] = null;
                    }
                }
            }
            if (this.Drivers != null && maxDriverValue >= this.Drivers.Length) {
                DriverItemV0[] backupDrivers = this.Drivers;
                // A -1 in the first position sorts to position 0 of the sorted index list.
                // Prepending a null slot keeps each real driver aligned with its sorted position.
                if (this.PlayingDrivers[0] == -1) {
                    backupDrivers = new DriverItemV0[this.Drivers.Length + 1];
                    backupDrivers[0] = null;
                    for (int b = 1; b < this.Drivers.Length + 1; b++) {
                        backupDrivers[b] = this.Drivers[b - 1];
                    }
                }
                this.Drivers = new DriverItemV0[maxDriverValue + 1];
                List<int> playinDriverList = new List<int>();
                serverUtiles.AddRange(playinDriverList, this.PlayingDrivers);
                List<int> backupDriverList = new List<int>();
                serverUtiles.AddRange(backupDriverList, this.PlayingDrivers);
                backupDriverList.Sort(delegate (int x, int y) {
                    return x.CompareTo(y);
                });
                for (int l = 0; l < maxDriverValue + 1; l++) {
                    if (playinDriverList.Contains(l)) {
                        int indexOfBackupPlayingDriverList = backupDriverList.IndexOf(l);
                        this.Drivers[l] = backupDrivers[indexOfBackupPlayingDriverList];
                    } else {
                        this.Drivers[l] = null;
                    }
                }
            }
        }

        public int GetAverageFindMatchCPI() {
            return 0;
        }

        public Texture2D GetFBPhoto() {
            return this.fbPhoto;
        }

        public void SetFBPhoto(Texture2D t) {
            this.fbPhoto = t;
        }

        public override SnapshotV0 ToLastVersion() {
            return this;
        }

        public override SnapshotV0 ToV0() {
            return this;
        }

        public int GetLevel() {
            int lvl, left, req;
            GameRules.Calc_Level_SupXP(this.XP, out lvl, out left, out req);
            return lvl;
        }

        /// <summary>
        /// The misspelled Leauge names are kept as they stand, because they must match the
        /// GameRules members.
        /// </summary>
        public GameRules.Leauge GetLeauge() {
            return GameRules.GetLeagueByID(this.League);
        }

        /// <summary>
        /// Any Gender other than exactly "male", including null, gives the "me_female" category.
        /// </summary>
        public DriverItemV0 GetMeDriverItem() {
            DriverItemV0 item = new DriverItemV0();
            if (Gender == "male") {
                item.category = "me_male";
            } else {
                item.category = "me_female";
            }
            return item;
        }

        /// <summary>
        /// ToArray copies the whole buffer whatever the stream position is, so no rewind is needed
        /// after serializing.
        /// </summary>
        public byte[] ToBytes() {
            MemoryStream ms = new MemoryStream();
            TelvabexSerializer.serialize(ms, this);
            return ms.ToArray();
        }

        /// <summary>
        /// The stream is disposed once deserializing returns.
        /// </summary>
        public static SnapshotV0 FromBytes(byte[] data) {
            using(MemoryStream ms = new MemoryStream(data)) {
                return TelvabexSerializer.deserialize<SnapshotV0>(ms, null);
            }
        }

        /// <summary>
        /// Copies the snapshot into a ProfileV0, with Revision going to ServerRevision. Gems is
        /// cast to int, so a fractional amount is truncated: 12.9 becomes 12.
        /// </summary>
        public ProfileV0 ToProfile() {
            ProfileV0 profile = new ProfileV0 {
                Name = this.Name,
                Gender = this.Gender,
                NickName = this.NickName,
                ServerRevision = this.Revision,
                SpecialFuel = this.SpecialFuel,
                Fuel = this.Fuel,
                MaxFuel = this.MaxFuel,
                Gems = (int)this.Gems,
                Money = this.Money,
                Trophy = this.Trophy,
                XP = this.XP,
                Garage = new Garage {
                    PrimaryCar = this.PrimaryCar,
                    Cars = (Cars)serverUtiles.ToList<Car>(this.Cars),
                    Drivers = (Drivers)serverUtiles.ToList<DriverItem>(this.Drivers),
                    NumberPlates = serverUtiles.ToList<string>(this.NumberPlates)
                },
                PhotoPath = this.Photo,
                NumOfWins = this.NumOfWins,
                NumOfLosses = this.NumOfLoses,
                CompletedTutorial = this.CompletedTutorial,
                TotalTutorial = this.TotalTutorial
            };
            // An empty PlayingCars array is stored as null rather than as an empty list.
            if (this.PlayingCars == null || this.PlayingCars.Length == 0) {
                profile.PlayingCars = null;
            } else {
                profile.PlayingCars = serverUtiles.ToList<int>(this.PlayingCars);
            }
            return profile;
        }

        /// <summary>
        /// Chooses between three sources. With no Photo, the "facebook" placeholder file is shown.
        /// When Photo contains "facebook" and FBId is set, the Facebook picture is used, from the
        /// cache or downloaded. Any other Photo value is used as the file name.
        /// </summary>
        public void SetPhotoTo(UITextureDynamic icon) {
            if (icon == null) {
                return;
            }
            if (string.IsNullOrEmpty(this.Photo)) {
                // A UITexture already on the object is removed before the placeholder file is
                // assigned. The icon is turned off while File changes and turned back on
                // afterwards.
                UITexture ut = icon.gameObject.GetComponent<UITexture>();
                if (ut != null) {
                    MonoBehaviour.DestroyImmediate(ut);
                }
                icon.enabled = false;
                icon.File = "facebook";
                icon.enabled = true;
            } else if (Photo.Contains("facebook")) {
                if (!string.IsNullOrEmpty(FBId)) {
                    UISpritDynamic spr = icon.gameObject.GetComponent<UISpritDynamic>();
                    if (spr != null) {
                        MonoBehaviour.DestroyImmediate(spr);
                    }
                    if (this.fbPhoto == null) {
                        // The 64x64 download runs as a coroutine on Manager.Instance, so the
                        // callback fires later. It clears File and atlasName before setting the
                        // texture, and stores the result in fbPhoto for later calls.
                        Manager.Instance.StartCoroutine(FBUtil.GetPictureTexture(this.FBId, 64, 64, null, true, delegate (Texture2D t) {
                            UISpritDynamic spr2 = icon.gameObject.GetComponent<UISpritDynamic>();
                            if (spr2 != null) {
                                MonoBehaviour.DestroyImmediate(spr2);
                            }
                            icon.enabled = false;
                            icon.File = string.Empty;
                            icon.atlasName = string.Empty;
                            icon.SetTexture(t);
                            icon.enabled = true;
                            this.fbPhoto = t;
                        }));
                    } else {
                        icon.SetTexture(this.fbPhoto);
                    }
                } else {
                    // When the photo names Facebook but there is no FBId, the same placeholder as
                    // the empty-photo case is shown.
                    this.setEmptyFacebookTo(icon);
                }
            } else {
                UITexture tex = icon.gameObject.GetComponent<UITexture>();
                if (tex != null) {
                    MonoBehaviour.DestroyImmediate(tex);
                }
                icon.enabled = false;
                icon.File = this.Photo;
                icon.enabled = true;
            }
        }

        public void SetPhotoTo(UITexture icon) {
        }
    }
}
