/*
 * Hand-written protobuf-net serialization code for a player snapshot, a profile holding a list of
 * friends, a market holding a list of items, a market item wrapper and a two-float vector. Every
 * Read method loops over field headers until the reader reports none remain. It creates its target
 * lazily and registers it with the reader, dispatches on the field number, and skips any number it
 * does not recognise. When the input has no fields at all, it still returns a new instance.
 * Repeated fields are read element by element while the next header carries the same field number,
 * then merged with what the target already holds, so reading into an existing object appends
 * rather than replaces. Nested messages are bracketed by StartSubItem and EndSubItem, whose tokens
 * must be paired in order. The Write methods that check types reject any runtime subclass before
 * writing.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

public partial class TelvabexSerializer : TypeModel {

	/// <summary>
	/// Reads a SnapshotV0 into the given instance, or into a new one when snapshotV is null. The
	/// nested branches map field numbers to members as follows: 1 Name, 2 NickName, 3 XP, 4 Trophy,
	/// 5 Money, 6 Gems, 7 Fuel, 8 MaxFuel, 9 Cars, 10 PrimaryCar, 11 Drivers, 12 PrimaryDriver, 13
	/// NumberPlates, 14 CountryCode, 15 Description, 16 Photo, 17 NumOfWins, 18 NumOfLoses, 21
	/// PlayingCars, 22 PlayingDrivers, 23 LastHood, 24 Nitro, 25 SpecialFuel, 26 Gender, 27 FBId,
	/// 28 LastUnlockedHood, 29 to 32 the attack and defence counters, and 33 League.
	/// </summary>
	private static LorleMex.SnapshotV0 Read(LorleMex.SnapshotV0 snapshotV, ProtoReader protoReader) {
		int field;
		// ReadFieldHeader returns 0 at the end of the message or of the current sub-item, which
		// ends the loop; each branch must consume exactly its own field's payload, or the next
		// header is read from the wrong position.
		while ((field = protoReader.ReadFieldHeader()) > 0) {
			if (field != 1) {
				if (field != 2) {
					if (field != 3) {
						if (field != 4) {
							if (field != 5) {
								if (field != 6) {
									if (field != 7) {
										if (field != 8) {
											if (field != 9) {
												if (field != 10) {
													if (field != 11) {
														if (field != 12) {
															if (field != 13) {
																if (field != 14) {
																	if (field != 15) {
																		if (field != 16) {
																			if (field != 17) {
																				if (field != 18) {
																					if (field != 21) {
																						if (field != 22) {
																							if (field != 23) {
																								if (field != 24) {
																									if (field != 25) {
																										if (field != 26) {
																											if (field != 27) {
																												if (field != 28) {
																													if (field != 29) {
																														if (field != 30) {
																															if (field != 31) {
																																if (field != 32) {
																																	if (field != 33) {
																																		// Every number not listed above falls through to
																																		// here, including the gap at 19 and 20 and anything
																																		// above 33. The value is skipped without error, but
																																		// the instance is still created so the method
																																		// returns a non-null object.
																																		if (snapshotV == null) {
																																			var snapshotV0 = new LorleMex.SnapshotV0();
                                                                                                                                                            // Registers the newly created object with the reader
                                                                                                                                                            // as soon as it exists, before any field is assigned
                                                                                                                                                            // to it; every branch repeats this same lazy-create
                                                                                                                                                            // step.
                                                                                                                                                            ProtoReader.NoteObject(snapshotV0, protoReader);
																																			snapshotV = snapshotV0;
																																		}
																																		protoReader.SkipField();
																																	} else {
																																		if (snapshotV == null) {
																																			var snapshotV0 = new LorleMex.SnapshotV0();
                                                                                                                                                            ProtoReader.NoteObject(snapshotV0, protoReader);
																																			snapshotV = snapshotV0;
																																		}
																																		// The integer counters and ids in this method are
																																		// read with ReadInt32, which follows the wire type
																																		// of the incoming field.
																																		snapshotV.League = protoReader.ReadInt32();
																																	}
																																} else {
																																	if (snapshotV == null) {
																																		var snapshotV0 = new LorleMex.SnapshotV0();
                                                                                                                                                        ProtoReader.NoteObject(snapshotV0, protoReader);
																																		snapshotV = snapshotV0;
																																	}
																																	snapshotV.NumOfDefenceLose = protoReader.ReadInt32();
																																}
																															} else {
																																if (snapshotV == null) {
																																	var snapshotV0 = new LorleMex.SnapshotV0();
                                                                                                                                                    ProtoReader.NoteObject(snapshotV0, protoReader);
																																	snapshotV = snapshotV0;
																																}
																																snapshotV.NumOfAttackLose = protoReader.ReadInt32();
																															}
																														} else {
																															if (snapshotV == null) {
																																var snapshotV0 = new LorleMex.SnapshotV0();
                                                                                                                                                ProtoReader.NoteObject(snapshotV0, protoReader);
																																snapshotV = snapshotV0;
																															}
																															snapshotV.NumOfDefenceWin = protoReader.ReadInt32();
																														}
																													} else {
																														if (snapshotV == null) {
																															var snapshotV0 = new LorleMex.SnapshotV0();
                                                                                                                                                ProtoReader.NoteObject(snapshotV0, protoReader);
																															snapshotV = snapshotV0;
																														}
																														snapshotV.NumOfAttackWin = protoReader.ReadInt32();
																													}
																												} else {
																													if (snapshotV == null) {
																														var snapshotV0 = new LorleMex.SnapshotV0();
                                                                                                                                            ProtoReader.NoteObject(snapshotV0, protoReader);
																														snapshotV = snapshotV0;
																													}
																													snapshotV.LastUnlockedHood = protoReader.ReadInt32();
																												}
																											} else {
																												if (snapshotV == null) {
																													var snapshotV0 = new LorleMex.SnapshotV0();
                                                                                                                                    ProtoReader.NoteObject(snapshotV0, protoReader);
																													snapshotV = snapshotV0;
																												}
																												// For the string fields, a null result from
																												// ReadString leaves the existing member untouched
																												// instead of clearing it.
																												string fbId = protoReader.ReadString();
																												if (fbId != null) {
																													snapshotV.FBId = fbId;
																												}
																											}
																										} else {
																											if (snapshotV == null) {
																												var snapshotV0 = new LorleMex.SnapshotV0();
                                                                                                                                ProtoReader.NoteObject(snapshotV0, protoReader);
																												snapshotV = snapshotV0;
																											}
																											string gender = protoReader.ReadString();
																											if (gender != null) {
																												snapshotV.Gender = gender;
																											}
																										}
																									} else {
																										if (snapshotV == null) {
																											var snapshotV0 = new LorleMex.SnapshotV0();
                                                                                                                            ProtoReader.NoteObject(snapshotV0, protoReader);
																											snapshotV = snapshotV0;
																										}
																										// Fuel, currency and progress values such as this
																										// one are stored as doubles.
																										snapshotV.SpecialFuel = protoReader.ReadDouble();
																									}
																								} else {
																									if (snapshotV == null) {
																										var snapshotV0 = new LorleMex.SnapshotV0();
                                                                                                                        ProtoReader.NoteObject(snapshotV0, protoReader);
																										snapshotV = snapshotV0;
																									}
																									snapshotV.Nitro = protoReader.ReadDouble();
																								}
																							} else {
																								if (snapshotV == null) {
																									var snapshotV0 = new LorleMex.SnapshotV0();
                                                                                                                    ProtoReader.NoteObject(snapshotV0, protoReader);
																									snapshotV = snapshotV0;
																								}
																								snapshotV.LastHood = protoReader.ReadInt32();
																							}
																						} else {
																							if (snapshotV == null) {
																								var snapshotV0 = new LorleMex.SnapshotV0();
                                                                                                ProtoReader.NoteObject(snapshotV0, protoReader);
																								snapshotV = snapshotV0;
																							}
																							// Integer lists accept both encodings. A
																							// length-delimited (String) wire type means a packed
																							// block of varints; any other wire type means one
																							// value per header, and TryReadFieldHeader keeps
																							// consuming while consecutive headers repeat field
																							// 22.
																							int[] playingDrivers = snapshotV.PlayingDrivers;
																							List<int> readDrivers = new List<int>();
																							if (protoReader.WireType != WireType.String) {
																								int fieldNumber = protoReader.FieldNumber;
																								do {
																									readDrivers.Add(protoReader.ReadInt32());
																								} while (protoReader.TryReadFieldHeader(fieldNumber));
																							} else {
																								// In the packed form, HasSubValue keeps returning
																								// true until the block's length is used up, so a
																								// packed block of three varints yields three
																								// entries.
																								var subItemToken = ProtoReader.StartSubItem(protoReader);
																								while (ProtoReader.HasSubValue(WireType.Variant, protoReader)) {
																									readDrivers.Add(protoReader.ReadInt32());
																								}
																								ProtoReader.EndSubItem(subItemToken, protoReader);
																							}
																							// Appends the values just read after the existing
																							// array. For example, an existing [4, 7] and a read
																							// [9] give a new array of length 3, [4, 7, 9]; with
																							// a null existing array the offset is 0 and only the
																							// read values are copied.
																							var existingDrivers = playingDrivers;
																							int existingCount = (existingDrivers != null) ? existingDrivers.Length : 0;
																							var offset = existingCount;
																							var mergedDrivers = new int[existingCount + readDrivers.Count];
																							if (offset != 0) {
																								playingDrivers.CopyTo(mergedDrivers, 0);
																							}
																							readDrivers.CopyTo(mergedDrivers, offset);
																							var resultDrivers = mergedDrivers;
																							// The merged array is freshly allocated, so this
																							// check always passes and PlayingDrivers is always
																							// replaced by the new array.
																							if (resultDrivers != null) {
																								snapshotV.PlayingDrivers = resultDrivers;
																							}
																						}
																					} else {
																						if (snapshotV == null) {
																							var snapshotV0 = new LorleMex.SnapshotV0();
                                                                                            ProtoReader.NoteObject(snapshotV0, protoReader);
																							snapshotV = snapshotV0;
																						}
																						// Same packed-or-unpacked read and append-merge as
																						// PlayingDrivers, applied to field 21.
																						int[] playingCars = snapshotV.PlayingCars;
																						List<int> readCars = new List<int>();
																						if (protoReader.WireType != WireType.String) {
																							int fieldNumber2 = protoReader.FieldNumber;
																							do {
																								readCars.Add(protoReader.ReadInt32());
																							} while (protoReader.TryReadFieldHeader(fieldNumber2));
																						} else {
																							var subItemToken2 = ProtoReader.StartSubItem(protoReader);
																							while (ProtoReader.HasSubValue(WireType.Variant, protoReader)) {
																								readCars.Add(protoReader.ReadInt32());
																							}
																							ProtoReader.EndSubItem(subItemToken2, protoReader);
																						}
																						var existingCars = playingCars;
																						int existingCount = (existingCars != null) ? existingCars.Length : 0;
																						var offset = existingCount;
																						// Allocating existingCount plus readCars.Count keeps
																						// earlier entries first. Reading the same field
																						// twice into one object therefore concatenates both
																						// runs.
																						var mergedCars = new int[existingCount + readCars.Count];
																						if (offset != 0) {
																							playingCars.CopyTo(mergedCars, 0);
																						}
																						readCars.CopyTo(mergedCars, offset);
																						var resultCars = mergedCars;
																						if (resultCars != null) {
																							snapshotV.PlayingCars = resultCars;
																						}
																					}
																				} else {
																					if (snapshotV == null) {
																						var snapshotV0 = new LorleMex.SnapshotV0();
                                                                                        ProtoReader.NoteObject(snapshotV0, protoReader);
																						snapshotV = snapshotV0;
																					}
																					snapshotV.NumOfLoses = protoReader.ReadInt32();
																				}
																			} else {
																				if (snapshotV == null) {
																					var snapshotV0 = new LorleMex.SnapshotV0();
                                                                                    ProtoReader.NoteObject(snapshotV0, protoReader);
																					snapshotV = snapshotV0;
																				}
																				snapshotV.NumOfWins = protoReader.ReadInt32();
																			}
																		} else {
																			if (snapshotV == null) {
																				var snapshotV0 = new LorleMex.SnapshotV0();
                                                                                ProtoReader.NoteObject(snapshotV0, protoReader);
																				snapshotV = snapshotV0;
																			}
																			string photo = protoReader.ReadString();
																			if (photo != null) {
																				snapshotV.Photo = photo;
																			}
																		}
																	} else {
																		if (snapshotV == null) {
																			var snapshotV0 = new LorleMex.SnapshotV0();
                                                                            ProtoReader.NoteObject(snapshotV0, protoReader);
																			snapshotV = snapshotV0;
																		}
																		string description = protoReader.ReadString();
																		if (description != null) {
																			snapshotV.Description = description;
																		}
																	}
																} else {
																	if (snapshotV == null) {
																		var snapshotV0 = new LorleMex.SnapshotV0();
                                                                        ProtoReader.NoteObject(snapshotV0, protoReader);
																		snapshotV = snapshotV0;
																	}
																	string countryCode = protoReader.ReadString();
																	if (countryCode != null) {
																		snapshotV.CountryCode = countryCode;
																	}
																}
															} else {
																if (snapshotV == null) {
																	var snapshotV0 = new LorleMex.SnapshotV0();
                                                                    ProtoReader.NoteObject(snapshotV0, protoReader);
																	snapshotV = snapshotV0;
																}
																// Plate strings have no packed form, so only the
																// one-value-per-header loop is handled. Each
																// repeated field 13 header adds one string, and the
																// result is appended to any existing NumberPlates
																// array.
																var numberPlates = snapshotV.NumberPlates;
																List<string> readPlates = new List<string>();
																// The field number is captured before the loop
																// because TryReadFieldHeader only advances when the
																// next header has this same number; a different
																// number is left for the outer loop.
																int fieldNumber3 = protoReader.FieldNumber;
																do {
																	readPlates.Add(protoReader.ReadString());
																} while (protoReader.TryReadFieldHeader(fieldNumber3));
																var existingPlates = numberPlates;
																int existingCount = (existingPlates != null) ? existingPlates.Length : 0;
																var offset = existingCount;
																var mergedPlates = new string[existingCount + readPlates.Count];
																if (offset != 0) {
																	numberPlates.CopyTo(mergedPlates, 0);
																}
																readPlates.CopyTo(mergedPlates, offset);
																var resultPlates = mergedPlates;
																if (resultPlates != null) {
																	snapshotV.NumberPlates = resultPlates;
																}
															}
														} else {
															if (snapshotV == null) {
																var snapshotV0 = new LorleMex.SnapshotV0();
                                                                ProtoReader.NoteObject(snapshotV0, protoReader);
																snapshotV = snapshotV0;
															}
															snapshotV.PrimaryDriver = protoReader.ReadInt32();
														}
													} else {
														if (snapshotV == null) {
															var snapshotV0 = new LorleMex.SnapshotV0();
                                                            ProtoReader.NoteObject(snapshotV0, protoReader);
															snapshotV = snapshotV0;
														}
														// Each field 11 occurrence is one length-delimited
														// driver sub-message. Runs of field 11 are collected
														// and then appended to the existing Drivers array,
														// as with the integer lists.
														var drivers = snapshotV.Drivers;
														List<LorleMex.DriverItemV0> readDriverItems = new List<LorleMex.DriverItemV0>();
														int fieldNumber4 = protoReader.FieldNumber;
														do {
                                                            var targetDrivers = readDriverItems;
                                                            // A null target is passed, so the called Read
                                                            // creates a fresh item for every element. The cast
                                                            // to DriverItemV0 throws InvalidCastException if the
                                                            // returned object is of another DriverItem type.
                                                            LorleMex.DriverItem driverItem = null;
                                                            // StartSubItem confines the nested Read to this
                                                            // element's length prefix. EndSubItem with the same
                                                            // token then checks that the prefix was fully
                                                            // consumed and restores the outer position.
                                                            var subItemToken3 = ProtoReader.StartSubItem(protoReader);
                                                            var driverItem2 = (LorleMex.DriverItemV0)Read(driverItem, protoReader);
                                                            ProtoReader.EndSubItem(subItemToken3, protoReader);
                                                            targetDrivers.Add(driverItem2);
														} while (protoReader.TryReadFieldHeader(fieldNumber4));
														var existingDriverItems = drivers;
														int existingCount = (existingDriverItems != null) ? existingDriverItems.Length : 0;
														var offset = existingCount;
														var mergedDriverItems = new LorleMex.DriverItemV0[existingCount + readDriverItems.Count];
														if (offset != 0) {
															drivers.CopyTo(mergedDriverItems, 0);
														}
														readDriverItems.CopyTo(mergedDriverItems, offset);
														var resultDriverItems = mergedDriverItems;
														if (resultDriverItems != null) {
															snapshotV.Drivers = resultDriverItems;
														}
													}
												} else {
													if (snapshotV == null) {
														var snapshotV0 = new LorleMex.SnapshotV0();
                                                        ProtoReader.NoteObject(snapshotV0, protoReader);
														snapshotV = snapshotV0;
													}
													snapshotV.PrimaryCar = protoReader.ReadInt32();
												}
											} else {
												if (snapshotV == null) {
													var snapshotV0 = new LorleMex.SnapshotV0();
                                                    ProtoReader.NoteObject(snapshotV0, protoReader);
													snapshotV = snapshotV0;
												}
												// Cars follow the same pattern as Drivers: one
												// sub-message per field 9 header, each read into a
												// fresh object and cast to CarV0, then appended
												// after any existing cars.
												var cars = snapshotV.Cars;
												List<LorleMex.CarV0> readCarItems = new List<LorleMex.CarV0>();
												int fieldNumber5 = protoReader.FieldNumber;
												do
												{
                                                    var targetCars = readCarItems;
                                                    LorleMex.Car car = null;
                                                    var subItemToken3 = ProtoReader.StartSubItem(protoReader);
                                                    // Passing a null target here means existing cars are
                                                    // never merged into; each incoming element becomes a
                                                    // new entry.
                                                    var carV = (LorleMex.CarV0)Read(car, protoReader);
                                                    ProtoReader.EndSubItem(subItemToken3, protoReader);
                                                    targetCars.Add(carV);
												}
												while (protoReader.TryReadFieldHeader(fieldNumber5));
												var existingCarItems = cars;
												int existingCount = (existingCarItems != null) ? existingCarItems.Length : 0;
												var offset = existingCount;
												// The merged length is the old count plus the new
												// count. Two cars already present and three read
												// give an array of five, with the old cars first.
												var mergedCarItems = new LorleMex.CarV0[existingCount + readCarItems.Count];
												if (offset != 0) {
													cars.CopyTo(mergedCarItems, 0);
												}
												readCarItems.CopyTo(mergedCarItems, offset);
												var resultCarItems = mergedCarItems;
												if (resultCarItems != null) {
													snapshotV.Cars = resultCarItems;
												}
											}
										} else {
											if (snapshotV == null) {
												var snapshotV0 = new LorleMex.SnapshotV0();
                                                ProtoReader.NoteObject(snapshotV0, protoReader);
												snapshotV = snapshotV0;
											}
											snapshotV.MaxFuel = protoReader.ReadDouble();
										}
									} else {
										if (snapshotV == null) {
											var snapshotV0 = new LorleMex.SnapshotV0();
                                            ProtoReader.NoteObject(snapshotV0, protoReader);
											snapshotV = snapshotV0;
										}
										snapshotV.Fuel = protoReader.ReadDouble();
									}
								} else {
									if (snapshotV == null) {
										var snapshotV0 = new LorleMex.SnapshotV0();
                                        ProtoReader.NoteObject(snapshotV0, protoReader);
										snapshotV = snapshotV0;
									}
									snapshotV.Gems = protoReader.ReadDouble();
								}
							} else {
								if (snapshotV == null) {
									var snapshotV0 = new LorleMex.SnapshotV0();
                                    ProtoReader.NoteObject(snapshotV0, protoReader);
									snapshotV = snapshotV0;
								}
								snapshotV.Money = protoReader.ReadDouble();
							}
						} else {
							if (snapshotV == null) {
								var snapshotV0 = new LorleMex.SnapshotV0();
                                ProtoReader.NoteObject(snapshotV0, protoReader);
								snapshotV = snapshotV0;
							}
							snapshotV.Trophy = protoReader.ReadDouble();
						}
					} else {
						if (snapshotV == null) {
							var snapshotV0 = new LorleMex.SnapshotV0();
                            ProtoReader.NoteObject(snapshotV0, protoReader);
							snapshotV = snapshotV0;
						}
						snapshotV.XP = protoReader.ReadDouble();
					}
				} else {
					if (snapshotV == null) {
						var snapshotV0 = new LorleMex.SnapshotV0();
                        ProtoReader.NoteObject(snapshotV0, protoReader);
						snapshotV = snapshotV0;
					}
					string nickName = protoReader.ReadString();
					if (nickName != null) {
						snapshotV.NickName = nickName;
					}
				}
			} else {
				if (snapshotV == null) {
					var snapshotV0 = new LorleMex.SnapshotV0();
                    ProtoReader.NoteObject(snapshotV0, protoReader);
					snapshotV = snapshotV0;
				}
				string name = protoReader.ReadString();
				if (name != null) {
					snapshotV.Name = name;
				}
			}
		}
		// Reached when the input held no fields at all, so an empty message still yields a new,
		// registered SnapshotV0 rather than null.
		if (snapshotV == null) {
			var snapshotV0 = new LorleMex.SnapshotV0();
            ProtoReader.NoteObject(snapshotV0, protoReader);
			snapshotV = snapshotV0;
		}
		return snapshotV;
	}

	/// <summary>
	/// Writes a ProfileV0 by emitting each FacebookGamePlayers element as field 1, a
	/// length-delimited sub-message. A null list writes nothing, and a runtime type other than
	/// exactly ProfileV0 raises the unexpected-subtype error before any output.
	/// </summary>
	private static void Write(LorleMex.ProfileV0 profileV, ProtoWriter protoWriter) {
		if (profileV.GetType() != typeof(LorleMex.ProfileV0)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.ProfileV0), profileV.GetType());
		}
		var facebookGamePlayers = profileV.FacebookGamePlayers;
		if (facebookGamePlayers != null) {
			foreach (var facebookFriend in facebookGamePlayers) {
				// The header is written with the String wire type, and StartSubItem reserves the
				// length prefix that EndSubItem fills in once the nested Write has finished.
				ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
				SubItemToken subItemToken = ProtoWriter.StartSubItem(facebookFriend, protoWriter);
				Write(facebookFriend, protoWriter);
				ProtoWriter.EndSubItem(subItemToken, protoWriter);
			}
		}
	}

	/// <summary>
	/// Reads a ProfileV0, appending every field 1 sub-message to FacebookGamePlayers and skipping
	/// all other field numbers. It returns the passed-in instance when one is given.
	/// </summary>
	private static LorleMex.ProfileV0 Read(LorleMex.ProfileV0 profileV, ProtoReader protoReader)
	{
		int field;
		while ((field = protoReader.ReadFieldHeader()) > 0) {
			if (field != 1) {
				if (profileV == null) {
					var profileV0 = new LorleMex.ProfileV0();
                    ProtoReader.NoteObject(profileV0, protoReader);
					profileV = profileV0;
				}
				protoReader.SkipField();
			} else {
				if (profileV == null) {
					var profileV0 = new LorleMex.ProfileV0();
                    ProtoReader.NoteObject(profileV0, protoReader);
					profileV = profileV0;
				}
				// Field 1 elements are added to the existing list in place, so reading into a
				// profile that already has two friends and receiving three gives a list of five.
				LorleMex.ProfileV0 target = profileV;
				var facebookGamePlayers = target.FacebookGamePlayers;
				var originalPlayers = facebookGamePlayers;
				// A new list is created only when the profile has none. The comparison further
				// down uses this to decide whether the property needs assigning.
				if (facebookGamePlayers == null) {
					facebookGamePlayers = new List<LorleMex.FacebookFriend>();
				}
				int fieldNumber = protoReader.FieldNumber;
				do {
                    var players = facebookGamePlayers;
                    // A null target makes the called Read build a new friend object for each
                    // element instead of merging into an existing one.
                    LorleMex.FacebookFriend facebookFriend = null;
                    var subItemToken = ProtoReader.StartSubItem(protoReader);
                    var item = Read(facebookFriend, protoReader);
                    ProtoReader.EndSubItem(subItemToken, protoReader);
                    players.Add(item);
				} while (protoReader.TryReadFieldHeader(fieldNumber));
				// If the existing list was reused, items were added to it directly and no
				// assignment is needed. Only a newly created list is stored back into
				// FacebookGamePlayers.
				var list = (originalPlayers != facebookGamePlayers) ? facebookGamePlayers : null;
				if (list != null) {
					target.FacebookGamePlayers = list;
				}
			}
		}
		// Ensures an empty message still produces a registered, non-null profile.
		if (profileV == null) {
			var profileV0 = new LorleMex.ProfileV0();
            ProtoReader.NoteObject(profileV0, protoReader);
			profileV = profileV0;
		}
		return profileV;
	}

	/// <summary>
	/// Writes a Market by emitting each entry of Items as a field 1 sub-message, after rejecting
	/// any runtime subclass of Market. A null Items list writes nothing.
	/// </summary>
	private static void Write(LorleMex.ProfileV0.Market market, ProtoWriter protoWriter) {
		if (market.GetType() != typeof(LorleMex.ProfileV0.Market)) {
            TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.ProfileV0.Market), market.GetType());
		}
		var items = market.Items;
		if (items != null) {
			foreach (var item in items) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
				SubItemToken subItemToken = ProtoWriter.StartSubItem(item, protoWriter);
				Write(item, protoWriter);
				ProtoWriter.EndSubItem(subItemToken, protoWriter);
			}
		}
	}

	/// <summary>
	/// Reads a Market using the same scheme as ProfileV0. Field 1 sub-messages are appended to
	/// Items in place, a list is created and assigned only when Items was null, and other fields
	/// are skipped.
	/// </summary>
	private static LorleMex.ProfileV0.Market Read(LorleMex.ProfileV0.Market market, ProtoReader protoReader) {
		int field;
		while ((field = protoReader.ReadFieldHeader()) > 0) {
			if (field != 1) {
				if (market == null) {
					var newMarket = new LorleMex.ProfileV0.Market();
                    ProtoReader.NoteObject(newMarket, protoReader);
					market = newMarket;
				}
				protoReader.SkipField();
			} else {
				if (market == null) {
					var newMarket = new LorleMex.ProfileV0.Market();
                    ProtoReader.NoteObject(newMarket, protoReader);
					market = newMarket;
				}
				LorleMex.ProfileV0.Market target = market;
				var items = target.Items;
				var originalItems = items;
				if (items == null) {
					items = new List<LorleMex.ProfileV0.Market.Item>();
				}
				int fieldNumber = protoReader.FieldNumber;
				do {
                    var itemList = items;
                    // Each element starts from null, so the Item overload creates a new Item per
                    // occurrence of field 1.
                    LorleMex.ProfileV0.Market.Item emptyItem = null;
                    var subItemToken = ProtoReader.StartSubItem(protoReader);
                    var item = Read(emptyItem, protoReader);
                    ProtoReader.EndSubItem(subItemToken, protoReader);
                    itemList.Add(item);
				} while (protoReader.TryReadFieldHeader(fieldNumber));
				// Compares by reference to tell a newly created list from the reused one; only the
				// new list needs to be written back to the target.
				var list = (originalItems != items) ? items : null;
				if (list != null) {
					target.Items = list;
				}
			}
		}
		if (market == null) {
			var newMarket = new LorleMex.ProfileV0.Market();
            ProtoReader.NoteObject(newMarket, protoReader);
			market = newMarket;
		}
		return market;
	}

	/// <summary>
	/// Writes the item's Data as a single field 1 sub-message, and nothing when Data is null.
	/// Unlike the other Write methods here, no runtime type check is made.
	/// </summary>
	private static void Write(LorleMex.ProfileV0.Market.Item item, ProtoWriter protoWriter)
	{
		var data = item.Data;
		if (data != null) {
			ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
			SubItemToken subItemToken = ProtoWriter.StartSubItem(data, protoWriter);
			Write(data, protoWriter);
			ProtoWriter.EndSubItem(subItemToken, protoWriter);
		}
	}

	/// <summary>
	/// Reads a Market.Item whose only known field is 1, its Data sub-message. Unknown fields are
	/// skipped and an empty input yields a new Item.
	/// </summary>
	private static LorleMex.ProfileV0.Market.Item Read(LorleMex.ProfileV0.Market.Item item, ProtoReader protoReader)
	{
		int field;
		while ((field = protoReader.ReadFieldHeader()) > 0) {
			if (field != 1) {
				if (item == null) {
					var newItem = new LorleMex.ProfileV0.Market.Item();
                    ProtoReader.NoteObject(newItem, protoReader);
					item = newItem;
				}
				protoReader.SkipField();
			} else {
				if (item == null) {
					var newItem = new LorleMex.ProfileV0.Market.Item();
                    ProtoReader.NoteObject(newItem, protoReader);
					item = newItem;
				}
				LorleMex.ProfileV0.Market.Item target = item;
				// The current Data is passed as the target, so a second occurrence of field 1
				// merges into the same object rather than replacing it.
				var data = target.Data;
				var subItemToken = ProtoReader.StartSubItem(protoReader);
                LorleMex.MarketItem marketItem = Read(data, protoReader);
                ProtoReader.EndSubItem(subItemToken, protoReader);
                // Data is only assigned when the nested Read returned an object, which leaves the
                // existing value in place otherwise.
                if (marketItem != null) {
					target.Data = marketItem;
				}
			}
		}
		if (item == null) {
			var newItem = new LorleMex.ProfileV0.Market.Item();
            ProtoReader.NoteObject(newItem, protoReader);
			item = newItem;
		}
		return item;
	}

	/// <summary>
	/// Writes the vector as two fixed32 floats, x in field 1 and y in field 2. A component equal to
	/// 0 is omitted, so the vector (0, 3.5) writes only field 2.
	/// </summary>
	private static void Write(PBVector2 pBVector, ProtoWriter protoWriter)
	{
		float x = pBVector.x;
		if (x != 0f) {
			ProtoWriter.WriteFieldHeader(1, WireType.Fixed32, protoWriter);
			ProtoWriter.WriteSingle(x, protoWriter);
		}
		float y = pBVector.y;
		if (y != 0f) {
			ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, protoWriter);
			ProtoWriter.WriteSingle(y, protoWriter);
		}
	}

	/// <summary>
	/// Reads field 1 into x and field 2 into y and skips all other fields. A component absent from
	/// the input keeps the value it had in the passed-in result, so an omitted zero is restored
	/// only when result starts with that component at 0.
	/// </summary>
	private static PBVector2 Read(PBVector2 result, ProtoReader protoReader) {
		int field;
		while ((field = protoReader.ReadFieldHeader()) > 0) {
			if (field != 1) {
				if (field != 2) {
					protoReader.SkipField();
				} else {
					result.y = protoReader.ReadSingle();
				}
			} else {
				result.x = protoReader.ReadSingle();
			}
		}
		// No lazy creation happens here, unlike the other Read methods: result is returned as
		// passed in, with any fields read applied to it.
		return result;
	}
}
