/*
 * Turns a protobuf stream into a GameAction and picks the concrete subtype from the field number
 * that wraps that subtype's data. One loop reads field headers until the reader reports the end.
 * Fields 1 and 2 fill the base values Time and IsRemoteCall. Thirty-one other field numbers each
 * select one subtype, and any other number is skipped. For a subtype field, the current object is
 * first converted to that subtype if needed, then the nested message is read between StartSubItem
 * and EndSubItem by the Read overload that matches the subtype. If no object exists when the
 * stream ends, the library's cannot-create-instance error is thrown instead of returning null.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using PelriVio;

public partial class TelvabexSerializer : TypeModel
{
	/// <summary>
	/// Takes an existing instance to fill, or null, and returns the object that ends up holding the
	/// data. That can be a different object from the argument when a subtype field changes its
	/// class. With null input, the first field read must be a subtype number, because fields 1, 2
	/// and unknown fields all need an instance first. For example, the order 7 then 1 works, while
	/// 1 then 7 throws at field 1.
	/// </summary>
	private static PelriVio.GameAction Read(PelriVio.GameAction gameAction, ProtoReader protoReader)
	{
		int header;
		// ReadFieldHeader gives the next field number and returns 0 at the end of the current
		// message or sub-item. Fields are therefore handled in stream order with no fixed order
		// among them, and a repeated number is handled again each time it appears.
		while ((header = protoReader.ReadFieldHeader()) > 0)
		{
			// The header value is already the field number, so it is compared directly against the
			// known numbers below.
			int fieldNumber = header;
			if (fieldNumber == 1)
			{
				// The base type is never constructed here, so a base field that arrives with no
				// object to hold it cannot be stored.
				if (gameAction == null)
				{
					// The library call throws, which stops deserialization at this field when no
					// instance exists yet.
					ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(PelriVio.GameAction));
					gameAction = null;
				}
				// Field 1 is read as a 32-bit float into Time. A later field 1 overwrites the
				// earlier value.
				gameAction.Time = protoReader.ReadSingle();
			}
			else
			{
				// Field 2 is read as a boolean into IsRemoteCall, with the same null guard and
				// last-value-wins rule as field 1.
				if (fieldNumber == 2)
				{
					if (gameAction == null)
					{
						ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(PelriVio.GameAction));
						gameAction = null;
					}
					gameAction.IsRemoteCall = protoReader.ReadBoolean();
				}
				else
				{
					// A matching number in this chain sends control to the else branch at that
					// depth, so the subtype branches below appear in reverse order: the innermost
					// else handles 58 and the outermost handles 7. Unlisted numbers in between,
					// such as 12, 13, 18 or 31, reach the skip at the bottom.
					if (fieldNumber != 7)
					{
						if (fieldNumber != 8)
						{
							if (fieldNumber != 9)
							{
								if (fieldNumber != 10)
								{
									if (fieldNumber != 11)
									{
										if (fieldNumber != 14)
										{
											if (fieldNumber != 15)
											{
												if (fieldNumber != 16)
												{
													if (fieldNumber != 17)
													{
														if (fieldNumber != 21)
														{
															if (fieldNumber != 22)
															{
																if (fieldNumber != 23)
																{
																	if (fieldNumber != 24)
																	{
																		if (fieldNumber != 25)
																		{
																			if (fieldNumber != 26)
																			{
																				if (fieldNumber != 27)
																				{
																					if (fieldNumber != 28)
																					{
																						if (fieldNumber != 29)
																						{
																							if (fieldNumber != 30)
																							{
																								if (fieldNumber != 33)
																								{
																									if (fieldNumber != 45)
																									{
																										if (fieldNumber != 47)
																										{
																											if (fieldNumber != 48)
																											{
																												if (fieldNumber != 49)
																												{
																													if (fieldNumber != 50)
																													{
																														if (fieldNumber != 51)
																														{
																															if (fieldNumber != 53)
																															{
																																if (fieldNumber != 54)
																																{
																																	if (fieldNumber != 56)
																																	{
																																		if (fieldNumber != 57)
																																		{
																																			if (fieldNumber != 58)
																																			{
																																				// Reached only for numbers other than 1, 2 and the
																																				// 31 subtype numbers. The same null guard applies,
																																				// so an unknown field that comes before every
																																				// subtype field throws when no instance was
																																				// supplied.
																																				if (gameAction == null)
																																				{
																																					ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(PelriVio.GameAction));
																																					gameAction = null;
																																				}
																																				// Skipping consumes the field's payload by its wire
																																				// type and throws its data away, so the next header
																																				// is read from the right position.
																																				protoReader.SkipField();
																																			}
																																			else
																																			{
																																				// Field 58 selects SpawnKillerCone. If the current
																																				// object is of another class, a new SpawnKillerCone
																																				// is created to take over what was read so far. If
																																				// the object is already a SpawnKillerCone, or is
																																				// null, nothing is converted here.
																																				if (gameAction != null && !(gameAction is PelriVio.SpawnKillerCone))
																																				{
																																					PelriVio.GameAction previous = gameAction;
																																					PelriVio.SpawnKillerCone created = new PelriVio.SpawnKillerCone();
																																					// NoteObject records the new instance with the
																																					// reader before any data is merged into it.
																																					ProtoReader.NoteObject(created, protoReader);
																																					// Merge carries the values the previous object
																																					// already holds, such as Time and IsRemoteCall, into
																																					// the new instance. The new instance then replaces
																																					// the previous one, which is no longer returned.
																																					gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																																				}
																																				// This cast expects either null or a
																																				// SpawnKillerCone; null passes through unchanged to
																																				// the nested read.
																																				PelriVio.SpawnKillerCone action = (PelriVio.SpawnKillerCone)gameAction;
																																				// The subtype's own fields sit in a length-delimited
																																				// nested message. The token returned here must be
																																				// passed to EndSubItem after that message has been
																																				// read.
																																				SubItemToken token = ProtoReader.StartSubItem(protoReader);
																																				// Because action is typed as SpawnKillerCone, the
																																				// compiler binds this call to the Read overload that
																																				// best matches that type.
																																				PelriVio.GameAction result = Read(action, protoReader);
																																				// Closes the sub-item so the outer loop resumes at
																																				// the first field after the nested message.
																																				ProtoReader.EndSubItem(token, protoReader);
																																				// The returned object replaces the current one. This
																																				// matters when the nested read returns a different
																																				// instance than it was given, for example when it
																																				// was given null.
																																				gameAction = result;
																																			}
																																		}
																																		else
																																		{
																																			// Field 57 selects ChangeCar. For example, an object
																																			// already turned into a Boost by field 47 that then
																																			// meets field 57 is merged into a fresh ChangeCar
																																			// and keeps the base values already read.
																																			if (gameAction != null && !(gameAction is PelriVio.ChangeCar))
																																			{
																																				PelriVio.GameAction previous = gameAction;
																																				PelriVio.ChangeCar created = new PelriVio.ChangeCar();
																																				ProtoReader.NoteObject(created, protoReader);
																																				gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																																			}
																																			// From here the steps match the SpawnKillerCone
																																			// branch: open the sub-item, read it with the
																																			// ChangeCar overload, close it, and keep the
																																			// returned object.
																																			PelriVio.ChangeCar action = (PelriVio.ChangeCar)gameAction;
																																			SubItemToken token = ProtoReader.StartSubItem(protoReader);
																																			PelriVio.GameAction result = Read(action, protoReader);
																																			ProtoReader.EndSubItem(token, protoReader);
																																			gameAction = result;
																																		}
																																	}
																																	else
																																	{
																																		// Field 56 selects CancelBoost. A repeated field 56
																																		// finds the object already a CancelBoost, skips the
																																		// merge, and reads the second nested message into
																																		// the same instance.
																																		if (gameAction != null && !(gameAction is PelriVio.CancelBoost))
																																		{
																																			PelriVio.GameAction previous = gameAction;
																																			PelriVio.CancelBoost created = new PelriVio.CancelBoost();
																																			ProtoReader.NoteObject(created, protoReader);
																																			gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																																		}
																																		PelriVio.CancelBoost action = (PelriVio.CancelBoost)gameAction;
																																		SubItemToken token = ProtoReader.StartSubItem(protoReader);
																																		PelriVio.GameAction result = Read(action, protoReader);
																																		ProtoReader.EndSubItem(token, protoReader);
																																		gameAction = result;
																																	}
																																}
																																else
																																{
																																	// Field 54 selects AchievmentCompleted, using the
																																	// type name exactly as declared. Base values read
																																	// before this field survive through the merge.
																																	if (gameAction != null && !(gameAction is PelriVio.AchievmentCompleted))
																																	{
																																		PelriVio.GameAction previous = gameAction;
																																		PelriVio.AchievmentCompleted created = new PelriVio.AchievmentCompleted();
																																		ProtoReader.NoteObject(created, protoReader);
																																		gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																																	}
																																	PelriVio.AchievmentCompleted action = (PelriVio.AchievmentCompleted)gameAction;
																																	// StartSubItem and EndSubItem must stay paired
																																	// around the nested Read. Without EndSubItem, the
																																	// outer loop would not resume past the end of the
																																	// nested message.
																																	SubItemToken token = ProtoReader.StartSubItem(protoReader);
																																	PelriVio.GameAction result = Read(action, protoReader);
																																	ProtoReader.EndSubItem(token, protoReader);
																																	gameAction = result;
																																}
																															}
																															else
																															{
																																// Field 53 selects ShowEvent. When the method is
																																// called with an existing ShowEvent, no new object
																																// is created and the nested data is read into the
																																// caller's instance.
																																if (gameAction != null && !(gameAction is PelriVio.ShowEvent))
																																{
																																	PelriVio.GameAction previous = gameAction;
																																	PelriVio.ShowEvent created = new PelriVio.ShowEvent();
																																	ProtoReader.NoteObject(created, protoReader);
																																	gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																																}
																																PelriVio.ShowEvent action = (PelriVio.ShowEvent)gameAction;
																																SubItemToken token = ProtoReader.StartSubItem(protoReader);
																																PelriVio.GameAction result = Read(action, protoReader);
																																ProtoReader.EndSubItem(token, protoReader);
																																gameAction = result;
																															}
																														}
																														else
																														{
																															// Field 51 selects PreFinishGame. The is-check is
																															// what stops an existing PreFinishGame from being
																															// replaced by a blank copy on each occurrence.
																															if (gameAction != null && !(gameAction is PelriVio.PreFinishGame))
																															{
																																PelriVio.GameAction previous = gameAction;
																																PelriVio.PreFinishGame created = new PelriVio.PreFinishGame();
																																ProtoReader.NoteObject(created, protoReader);
																																gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																															}
																															PelriVio.PreFinishGame action = (PelriVio.PreFinishGame)gameAction;
																															SubItemToken token = ProtoReader.StartSubItem(protoReader);
																															PelriVio.GameAction result = Read(action, protoReader);
																															ProtoReader.EndSubItem(token, protoReader);
																															gameAction = result;
																														}
																													}
																													else
																													{
																														// Field 50 selects ReachEnd. With a null start,
																														// nothing is created here and null goes straight
																														// into the ReachEnd overload of Read.
																														if (gameAction != null && !(gameAction is PelriVio.ReachEnd))
																														{
																															PelriVio.GameAction previous = gameAction;
																															PelriVio.ReachEnd created = new PelriVio.ReachEnd();
																															ProtoReader.NoteObject(created, protoReader);
																															gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																														}
																														PelriVio.ReachEnd action = (PelriVio.ReachEnd)gameAction;
																														SubItemToken token = ProtoReader.StartSubItem(protoReader);
																														PelriVio.GameAction result = Read(action, protoReader);
																														ProtoReader.EndSubItem(token, protoReader);
																														gameAction = result;
																													}
																												}
																												else
																												{
																													// An object of another subtype is converted before
																													// reading, so only one concrete object is ever kept,
																													// and the last subtype field seen decides its class.
																													if (gameAction != null && !(gameAction is PelriVio.GearDown))
																													{
																														PelriVio.GameAction previous = gameAction;
																														PelriVio.GearDown created = new PelriVio.GearDown();
																														ProtoReader.NoteObject(created, protoReader);
																														gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																													}
																													PelriVio.GearDown action = (PelriVio.GearDown)gameAction;
																													SubItemToken token = ProtoReader.StartSubItem(protoReader);
																													PelriVio.GameAction result = Read(action, protoReader);
																													ProtoReader.EndSubItem(token, protoReader);
																													gameAction = result;
																												}
																											}
																											else
																											{
																												// Field 48 selects GearUp. If both 48 and 49 appear,
																												// the later one wins: for example, 49 then 48 leaves
																												// a GearUp built by merging from the GearDown.
																												if (gameAction != null && !(gameAction is PelriVio.GearUp))
																												{
																													PelriVio.GameAction previous = gameAction;
																													PelriVio.GearUp created = new PelriVio.GearUp();
																													ProtoReader.NoteObject(created, protoReader);
																													gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																												}
																												PelriVio.GearUp action = (PelriVio.GearUp)gameAction;
																												SubItemToken token = ProtoReader.StartSubItem(protoReader);
																												PelriVio.GameAction result = Read(action, protoReader);
																												ProtoReader.EndSubItem(token, protoReader);
																												gameAction = result;
																											}
																										}
																										else
																										{
																											// Field 47 selects Boost, following the same
																											// convert, open, read, close and replace steps as
																											// the other subtype branches.
																											if (gameAction != null && !(gameAction is PelriVio.Boost))
																											{
																												PelriVio.GameAction previous = gameAction;
																												PelriVio.Boost created = new PelriVio.Boost();
																												ProtoReader.NoteObject(created, protoReader);
																												gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																											}
																											PelriVio.Boost action = (PelriVio.Boost)gameAction;
																											SubItemToken token = ProtoReader.StartSubItem(protoReader);
																											PelriVio.GameAction result = Read(action, protoReader);
																											ProtoReader.EndSubItem(token, protoReader);
																											gameAction = result;
																										}
																									}
																									else
																									{
																										// Field 45 selects SwitchToCar. Numbers 34 to 44 and
																										// 46 are not in the chain and are skipped at the
																										// bottom.
																										if (gameAction != null && !(gameAction is PelriVio.SwitchToCar))
																										{
																											PelriVio.GameAction previous = gameAction;
																											PelriVio.SwitchToCar created = new PelriVio.SwitchToCar();
																											ProtoReader.NoteObject(created, protoReader);
																											gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																										}
																										PelriVio.SwitchToCar action = (PelriVio.SwitchToCar)gameAction;
																										SubItemToken token = ProtoReader.StartSubItem(protoReader);
																										PelriVio.GameAction result = Read(action, protoReader);
																										ProtoReader.EndSubItem(token, protoReader);
																										gameAction = result;
																									}
																								}
																								else
																								{
																									// Field 33 selects EliminateCar. Numbers 31 and 32
																									// have no branch and are skipped.
																									if (gameAction != null && !(gameAction is PelriVio.EliminateCar))
																									{
																										PelriVio.GameAction previous = gameAction;
																										PelriVio.EliminateCar created = new PelriVio.EliminateCar();
																										ProtoReader.NoteObject(created, protoReader);
																										gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																									}
																									PelriVio.EliminateCar action = (PelriVio.EliminateCar)gameAction;
																									SubItemToken token = ProtoReader.StartSubItem(protoReader);
																									PelriVio.GameAction result = Read(action, protoReader);
																									ProtoReader.EndSubItem(token, protoReader);
																									gameAction = result;
																								}
																							}
																							else
																							{
																								// Field 30 selects HideSaveMe, the last of the
																								// consecutive run from 21 to 30.
																								if (gameAction != null && !(gameAction is PelriVio.HideSaveMe))
																								{
																									PelriVio.GameAction previous = gameAction;
																									PelriVio.HideSaveMe created = new PelriVio.HideSaveMe();
																									ProtoReader.NoteObject(created, protoReader);
																									gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																								}
																								PelriVio.HideSaveMe action = (PelriVio.HideSaveMe)gameAction;
																								SubItemToken token = ProtoReader.StartSubItem(protoReader);
																								PelriVio.GameAction result = Read(action, protoReader);
																								ProtoReader.EndSubItem(token, protoReader);
																								gameAction = result;
																							}
																						}
																						else
																						{
																							// Field 29 selects ShowSaveMe. Its nested message is
																							// read only after any class conversion, so the merge
																							// never overwrites data taken from this sub-item.
																							if (gameAction != null && !(gameAction is PelriVio.ShowSaveMe))
																							{
																								PelriVio.GameAction previous = gameAction;
																								PelriVio.ShowSaveMe created = new PelriVio.ShowSaveMe();
																								ProtoReader.NoteObject(created, protoReader);
																								gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																							}
																							PelriVio.ShowSaveMe action = (PelriVio.ShowSaveMe)gameAction;
																							SubItemToken token = ProtoReader.StartSubItem(protoReader);
																							PelriVio.GameAction result = Read(action, protoReader);
																							ProtoReader.EndSubItem(token, protoReader);
																							gameAction = result;
																						}
																					}
																					else
																					{
																						// Field 28 selects CollectPole.
																						if (gameAction != null && !(gameAction is PelriVio.CollectPole))
																						{
																							PelriVio.GameAction previous = gameAction;
																							PelriVio.CollectPole created = new PelriVio.CollectPole();
																							ProtoReader.NoteObject(created, protoReader);
																							gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																						}
																						PelriVio.CollectPole action = (PelriVio.CollectPole)gameAction;
																						SubItemToken token = ProtoReader.StartSubItem(protoReader);
																						// Keeping the result instead of action allows the
																						// nested read to return a new object, for example
																						// one it created from null.
																						PelriVio.GameAction result = Read(action, protoReader);
																						ProtoReader.EndSubItem(token, protoReader);
																						gameAction = result;
																					}
																				}
																				else
																				{
																					// Field 27 selects SetPlayerTime. It sits next to
																					// field 26, and each field builds its own class.
																					if (gameAction != null && !(gameAction is PelriVio.SetPlayerTime))
																					{
																						PelriVio.GameAction previous = gameAction;
																						PelriVio.SetPlayerTime created = new PelriVio.SetPlayerTime();
																						ProtoReader.NoteObject(created, protoReader);
																						gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																					}
																					PelriVio.SetPlayerTime action = (PelriVio.SetPlayerTime)gameAction;
																					SubItemToken token = ProtoReader.StartSubItem(protoReader);
																					PelriVio.GameAction result = Read(action, protoReader);
																					ProtoReader.EndSubItem(token, protoReader);
																					gameAction = result;
																				}
																			}
																			else
																			{
																				// Field 26 selects IncreasePlayerTime, following the
																				// same merge-then-read steps as the neighbouring
																				// branches.
																				if (gameAction != null && !(gameAction is PelriVio.IncreasePlayerTime))
																				{
																					PelriVio.GameAction previous = gameAction;
																					PelriVio.IncreasePlayerTime created = new PelriVio.IncreasePlayerTime();
																					ProtoReader.NoteObject(created, protoReader);
																					gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																				}
																				PelriVio.IncreasePlayerTime action = (PelriVio.IncreasePlayerTime)gameAction;
																				SubItemToken token = ProtoReader.StartSubItem(protoReader);
																				PelriVio.GameAction result = Read(action, protoReader);
																				ProtoReader.EndSubItem(token, protoReader);
																				gameAction = result;
																			}
																		}
																		else
																		{
																			// Field 25 selects StartGame. When the object starts
																			// null and field 25 comes first, base fields 1 and 2
																			// that follow it can be stored, because the object
																			// is no longer null.
																			if (gameAction != null && !(gameAction is PelriVio.StartGame))
																			{
																				PelriVio.GameAction previous = gameAction;
																				PelriVio.StartGame created = new PelriVio.StartGame();
																				ProtoReader.NoteObject(created, protoReader);
																				gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																			}
																			PelriVio.StartGame action = (PelriVio.StartGame)gameAction;
																			SubItemToken token = ProtoReader.StartSubItem(protoReader);
																			PelriVio.GameAction result = Read(action, protoReader);
																			ProtoReader.EndSubItem(token, protoReader);
																			gameAction = result;
																		}
																	}
																	else
																	{
																		// Field 24 selects StartDrive.
																		if (gameAction != null && !(gameAction is PelriVio.StartDrive))
																		{
																			PelriVio.GameAction previous = gameAction;
																			PelriVio.StartDrive created = new PelriVio.StartDrive();
																			ProtoReader.NoteObject(created, protoReader);
																			gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																		}
																		PelriVio.StartDrive action = (PelriVio.StartDrive)gameAction;
																		// The nested message's length limits what the nested
																		// Read can consume, so fields of StartDrive cannot
																		// run into the outer GameAction fields.
																		SubItemToken token = ProtoReader.StartSubItem(protoReader);
																		PelriVio.GameAction result = Read(action, protoReader);
																		ProtoReader.EndSubItem(token, protoReader);
																		gameAction = result;
																	}
																}
																else
																{
																	// Field 23 selects ShowCount.
																	if (gameAction != null && !(gameAction is PelriVio.ShowCount))
																	{
																		PelriVio.GameAction previous = gameAction;
																		PelriVio.ShowCount created = new PelriVio.ShowCount();
																		ProtoReader.NoteObject(created, protoReader);
																		gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																	}
																	PelriVio.ShowCount action = (PelriVio.ShowCount)gameAction;
																	SubItemToken token = ProtoReader.StartSubItem(protoReader);
																	PelriVio.GameAction result = Read(action, protoReader);
																	ProtoReader.EndSubItem(token, protoReader);
																	gameAction = result;
																}
															}
															else
															{
																// Field 22 selects UpdateConeFocus. Like every
																// subtype branch, it converts the class first and
																// only then reads the nested fields.
																if (gameAction != null && !(gameAction is PelriVio.UpdateConeFocus))
																{
																	PelriVio.GameAction previous = gameAction;
																	PelriVio.UpdateConeFocus created = new PelriVio.UpdateConeFocus();
																	ProtoReader.NoteObject(created, protoReader);
																	gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
																}
																PelriVio.UpdateConeFocus action = (PelriVio.UpdateConeFocus)gameAction;
																SubItemToken token = ProtoReader.StartSubItem(protoReader);
																PelriVio.GameAction result = Read(action, protoReader);
																ProtoReader.EndSubItem(token, protoReader);
																gameAction = result;
															}
														}
														else
														{
															// Field 21 selects SpawnCone, the first of the
															// consecutive run from 21 to 30. Numbers 18 to 20
															// have no branch.
															if (gameAction != null && !(gameAction is PelriVio.SpawnCone))
															{
																PelriVio.GameAction previous = gameAction;
																PelriVio.SpawnCone created = new PelriVio.SpawnCone();
																ProtoReader.NoteObject(created, protoReader);
																gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
															}
															PelriVio.SpawnCone action = (PelriVio.SpawnCone)gameAction;
															SubItemToken token = ProtoReader.StartSubItem(protoReader);
															PelriVio.GameAction result = Read(action, protoReader);
															ProtoReader.EndSubItem(token, protoReader);
															gameAction = result;
														}
													}
													else
													{
														// Field 17 selects SetupGame. If the caller passes
														// an object of another subtype, that object is not
														// filled in place: a new SetupGame takes its data
														// and is returned instead.
														if (gameAction != null && !(gameAction is PelriVio.SetupGame))
														{
															PelriVio.GameAction previous = gameAction;
															PelriVio.SetupGame created = new PelriVio.SetupGame();
															ProtoReader.NoteObject(created, protoReader);
															gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
														}
														PelriVio.SetupGame action = (PelriVio.SetupGame)gameAction;
														SubItemToken token = ProtoReader.StartSubItem(protoReader);
														PelriVio.GameAction result = Read(action, protoReader);
														ProtoReader.EndSubItem(token, protoReader);
														gameAction = result;
													}
												}
												else
												{
													// Field 16 selects ResumeGame.
													if (gameAction != null && !(gameAction is PelriVio.ResumeGame))
													{
														PelriVio.GameAction previous = gameAction;
														PelriVio.ResumeGame created = new PelriVio.ResumeGame();
														ProtoReader.NoteObject(created, protoReader);
														gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
													}
													PelriVio.ResumeGame action = (PelriVio.ResumeGame)gameAction;
													SubItemToken token = ProtoReader.StartSubItem(protoReader);
													PelriVio.GameAction result = Read(action, protoReader);
													ProtoReader.EndSubItem(token, protoReader);
													gameAction = result;
												}
											}
											else
											{
												// Field 15 selects PauseGame. A PauseGame followed
												// later by field 16 ends as a ResumeGame that
												// carries PauseGame's merged values.
												if (gameAction != null && !(gameAction is PelriVio.PauseGame))
												{
													PelriVio.GameAction previous = gameAction;
													PelriVio.PauseGame created = new PelriVio.PauseGame();
													ProtoReader.NoteObject(created, protoReader);
													gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
												}
												PelriVio.PauseGame action = (PelriVio.PauseGame)gameAction;
												SubItemToken token = ProtoReader.StartSubItem(protoReader);
												PelriVio.GameAction result = Read(action, protoReader);
												ProtoReader.EndSubItem(token, protoReader);
												gameAction = result;
											}
										}
										else
										{
											// Field 14 selects FinishGame. Numbers 12 and 13 have
											// no branch and are skipped.
											if (gameAction != null && !(gameAction is PelriVio.FinishGame))
											{
												PelriVio.GameAction previous = gameAction;
												PelriVio.FinishGame created = new PelriVio.FinishGame();
												ProtoReader.NoteObject(created, protoReader);
												gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
											}
											PelriVio.FinishGame action = (PelriVio.FinishGame)gameAction;
											SubItemToken token = ProtoReader.StartSubItem(protoReader);
											PelriVio.GameAction result = Read(action, protoReader);
											ProtoReader.EndSubItem(token, protoReader);
											gameAction = result;
										}
									}
									else
									{
										// Field 11 selects CreateCar, following the same steps as
										// the other subtype branches.
										if (gameAction != null && !(gameAction is PelriVio.CreateCar))
										{
											PelriVio.GameAction previous = gameAction;
											PelriVio.CreateCar created = new PelriVio.CreateCar();
											ProtoReader.NoteObject(created, protoReader);
											gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
										}
										PelriVio.CreateCar action = (PelriVio.CreateCar)gameAction;
										SubItemToken token = ProtoReader.StartSubItem(protoReader);
										PelriVio.GameAction result = Read(action, protoReader);
										ProtoReader.EndSubItem(token, protoReader);
										gameAction = result;
									}
								}
								else
								{
									// Field 10 selects CollectCone.
									if (gameAction != null && !(gameAction is PelriVio.CollectCone))
									{
										PelriVio.GameAction previous = gameAction;
										PelriVio.CollectCone created = new PelriVio.CollectCone();
										ProtoReader.NoteObject(created, protoReader);
										gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
									}
									PelriVio.CollectCone action = (PelriVio.CollectCone)gameAction;
									SubItemToken token = ProtoReader.StartSubItem(protoReader);
									PelriVio.GameAction result = Read(action, protoReader);
									ProtoReader.EndSubItem(token, protoReader);
									gameAction = result;
								}
							}
							else
							{
								// Field 9 selects AddSample.
								if (gameAction != null && !(gameAction is PelriVio.AddSample))
								{
									PelriVio.GameAction previous = gameAction;
									PelriVio.AddSample created = new PelriVio.AddSample();
									ProtoReader.NoteObject(created, protoReader);
									gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
								}
								PelriVio.AddSample action = (PelriVio.AddSample)gameAction;
								SubItemToken token = ProtoReader.StartSubItem(protoReader);
								PelriVio.GameAction result = Read(action, protoReader);
								ProtoReader.EndSubItem(token, protoReader);
								gameAction = result;
							}
						}
						else
						{
							// Field 8 selects RemovePlayer.
							if (gameAction != null && !(gameAction is PelriVio.RemovePlayer))
							{
								PelriVio.GameAction previous = gameAction;
								PelriVio.RemovePlayer created = new PelriVio.RemovePlayer();
								ProtoReader.NoteObject(created, protoReader);
								gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
							}
							PelriVio.RemovePlayer action = (PelriVio.RemovePlayer)gameAction;
							SubItemToken token = ProtoReader.StartSubItem(protoReader);
							PelriVio.GameAction result = Read(action, protoReader);
							ProtoReader.EndSubItem(token, protoReader);
							gameAction = result;
						}
					}
					else
					{
						// Field 7 selects AddPlayer. It is the first subtype number tested, so its
						// branch is the outermost else of the chain.
						if (gameAction != null && !(gameAction is PelriVio.AddPlayer))
						{
							PelriVio.GameAction previous = gameAction;
							PelriVio.AddPlayer created = new PelriVio.AddPlayer();
							ProtoReader.NoteObject(created, protoReader);
							gameAction = (PelriVio.GameAction)ProtoReader.Merge(protoReader, previous, created);
						}
						PelriVio.AddPlayer action = (PelriVio.AddPlayer)gameAction;
						SubItemToken token = ProtoReader.StartSubItem(protoReader);
						PelriVio.GameAction result = Read(action, protoReader);
						ProtoReader.EndSubItem(token, protoReader);
						gameAction = result;
					}
				}
			}
		}
		// A stream with no subtype field and no supplied instance, such as an empty message,
		// leaves gameAction null here and ends in the library's error rather than returning null.
		if (gameAction == null)
		{
			ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(PelriVio.GameAction));
			gameAction = null;
		}
		// The result may be a subtype instance created or converted during this call rather than
		// the argument, so callers should use the return value.
		return gameAction;
	}
}
