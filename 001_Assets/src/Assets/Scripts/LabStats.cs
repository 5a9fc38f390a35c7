/*
 * Draws IMGUI text fields, text areas, labels, buttons, boxes, toggles and windows after passing
 * their strings through CharSetControl.fixArabicSymbols, so the converted string is what gets
 * measured and shown. The field path runs TextField/TextArea → DoTextField → DoTextFieldEvents,
 * and on Repaint of a focused field → DrawTextWithCursor. Editing happens on the caller's source
 * string inside Unity's persistent TextEditor, while drawing uses the converted string, with
 * csRes.charPlaces mapping cursor indices between the two. Several Unity internals
 * (GUIContent.Temp, GUIStyle.Internal_clipOffset, TextEditor.m_iAltCursorPos,
 * GUIUtility.textFieldInput) are reached through reflection.
 */
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

public class GUIAU {
    /// <summary>
    /// Shared conversion buffer for the non-editable controls; each fixString call overwrites it,
    /// so its convStr is only valid until the next call.
    /// </summary>
    private static CharSetControl.csRes mConvText;

    private static void StartKeyboard(CharSetControl.csRes text) {
    }

    private static void UpdateKeyBoard(int id, ref string text) {
    }

    /// <summary>
    /// True only while the control with this id holds keyboard focus; Repaint uses it to choose
    /// between a plain draw and the cursor-aware draw.
    /// </summary>
    private static bool activeControlKeyBoard(int id) {
        if (GUIUtility.keyboardControl == id)
            return true;
        return false;
    }

    /// <summary>
    /// Maps an index in the source text to an entry of charPlaces, clamping out-of-range indices to
    /// the last entry, e.g. charPlaces {0,1,2} with charPos 5 gives 2; an empty table gives 0.
    /// </summary>
    private static float getCharPos(CharSetControl.csRes text, int charPos) {
        if (text.charPlaces.Length == 0)
            return 0;
        if (text.charPlaces.Length > charPos)
            return text.charPlaces[charPos];

        return text.charPlaces[text.charPlaces.Length - 1];
    }

    /// <summary>
    /// Temporarily swaps the editor's source text for the converted string, draws it with cursor,
    /// selection and scrolling, then puts the source text and offsets back, because the TextEditor
    /// is persistent per-id state and later key handling must keep editing the source text.
    /// </summary>
    private static void DrawTextWithCursor(TextEditor textEditor, CharSetControl.csRes text) {
        float posPos;
        float selectPos;
        // Cursor and selection ends come from the source-text indices; they are truncated to ints
        // for use as character indices into the converted content.
        posPos = getCharPos(text, textEditor.pos);
        int displayPosPos = (int)posPos;
        selectPos = getCharPos(text, textEditor.selectPos);
        int displaySelectPos = (int)selectPos;

        string prevString = textEditor.content.text;

        // While an IME composition is in progress, the composition string is spliced in place of
        // the current selection so it is shown and measured inline.
        if (Input.compositionString.Length > 0) {
            textEditor.content.text = text.convStr.Substring(0, textEditor.pos) + Input.compositionString + text.convStr.Substring(textEditor.selectPos);
        } else {
            textEditor.content.text = text.convStr;
        }

        textEditor.graphicalCursorPos = textEditor.style.GetCursorPixelPosition(new Rect(0, 0, textEditor.position.width, textEditor.position.height), textEditor.content, displayPosPos);
        // Places the IME candidate window one line below the cursor, in screen space, by adding
        // the field's origin.
        Input.compositionCursorPos = textEditor.graphicalCursorPos + new Vector2(textEditor.position.x, textEditor.position.y + textEditor.style.lineHeight);

        // Scrolling
        Rect localPos = textEditor.style.padding.Remove(textEditor.position);
        Vector2 cursorPos = textEditor.style.CalcSize(textEditor.content);

        // Content narrower than the padded field never scrolls horizontally; otherwise the offset
        // is moved just far enough to keep the cursor visible, e.g. width 100, cursor x 150,
        // offset 0: 151 > 100, so the offset becomes 50.
        if (cursorPos.x < localPos.width) {
            textEditor.scrollOffset.x = 0;
        } else {
            if (textEditor.graphicalCursorPos.x + 1 > textEditor.scrollOffset.x + localPos.width) {
                textEditor.scrollOffset.x = textEditor.graphicalCursorPos.x - localPos.width;
            }
            // Cursor left of the visible area (after left padding) pulls the offset back so the
            // cursor sits at the left edge.
            if (textEditor.graphicalCursorPos.x < textEditor.scrollOffset.x + textEditor.style.padding.left) {
                textEditor.scrollOffset.x = textEditor.graphicalCursorPos.x - textEditor.style.padding.left;
            }
        }
        if (cursorPos.y < localPos.height) {
            textEditor.scrollOffset.y = 0;
        } else {
            // Same idea vertically, using a full line height so the whole cursor line stays
            // visible beneath the top padding.
            if (textEditor.graphicalCursorPos.y + textEditor.style.lineHeight > textEditor.scrollOffset.y + localPos.height + textEditor.style.padding.top) {
                textEditor.scrollOffset.y = textEditor.graphicalCursorPos.y - localPos.height - textEditor.style.padding.top + textEditor.style.lineHeight;
            }
            if (textEditor.graphicalCursorPos.y < textEditor.scrollOffset.y + textEditor.style.padding.top) {
                textEditor.scrollOffset.y = textEditor.graphicalCursorPos.y - textEditor.style.padding.top;
            }
        }
        // When scrolled down but less than one field height of content remains below the offset,
        // the offset is pulled back so the content bottom lines up with the field bottom instead
        // of leaving empty space.
        if (textEditor.scrollOffset.y > 0 && cursorPos.y - textEditor.scrollOffset.y < localPos.height) {
            textEditor.scrollOffset.y = cursorPos.y - localPos.height - textEditor.style.padding.top - textEditor.style.padding.bottom;
        }

        // Clamps the offset so it never goes negative, which the subtractions above can produce.
        textEditor.scrollOffset.y = textEditor.scrollOffset.y >= 0 ? textEditor.scrollOffset.y : 0;

        // set the scrolloffset
        textEditor.style.contentOffset = -textEditor.scrollOffset;

        // save the settings
        System.Type gUIStyleType = typeof(GUIStyle);
        // The clip offset has to match the content offset or the scrolled text would be clipped at
        // its unscrolled position; the property is looked up by name and skipped when absent.
        System.Reflection.PropertyInfo property = gUIStyleType.GetProperty("Internal_clipOffset", BindingFlags.Public |
                   BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        if (property != null) {
            property.SetValue(textEditor.style, textEditor.scrollOffset, null);
        }

        // Draw the text
        if (Input.compositionString.Length > 0) {
            // During composition the composed characters are highlighted as the selection, from
            // the cursor to cursor plus composition length.
            textEditor.style.DrawWithTextSelection(textEditor.position, textEditor.content, textEditor.controlID,
                displayPosPos, displayPosPos + Input.compositionString.Length);
        } else {
            textEditor.style.DrawWithTextSelection(textEditor.position, textEditor.content, textEditor.controlID,
                displayPosPos, displaySelectPos);
        }

        // Draw Alt
        System.Type textEditorType = typeof(TextEditor);
        System.Reflection.FieldInfo m_iAltCursorPosField = textEditorType.GetField("m_iAltCursorPos", BindingFlags.Public |
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        if (m_iAltCursorPosField != null) {
            // An alternate cursor value of -1 means none to draw; any other value is drawn as a
            // second cursor.
            object m_iAltCursorPosValue = m_iAltCursorPosField.GetValue(textEditor);
            int m_iAltCursorPos = (int)m_iAltCursorPosValue;
            if (m_iAltCursorPos != -1) {
                textEditor.style.DrawCursor(textEditor.position, textEditor.content, textEditor.controlID, m_iAltCursorPos);
            }
        }

        // restore the settings
        textEditor.style.contentOffset = Vector2.zero;
        if (property != null) {
            property.SetValue(textEditor.style, Vector2.zero, null);
        }

        textEditor.content.text = prevString;
    }

    /// <summary>
    /// Runs one IMGUI event for the field: mouse focus and selection, key editing, or drawing. The
    /// edited result goes back through content.text, which DoTextField returns to the caller.
    /// </summary>
    private static void DoTextFieldEvents(CharSetControl.csRes text, Rect position, int id, GUIContent content, bool multiline, int maxLength, GUIStyle style) {
        // maxLength -1 (as the no-limit overloads pass) disables truncation; e.g. maxLength 5
        // turns "abcdefg" into "abcde".
        if (maxLength >= 0 && content.text.Length > maxLength)
            content.text = content.text.Substring(0, maxLength);
        // The TextEditor is kept by Unity per control id across frames, so cursor and selection
        // survive between calls; its text is reloaded from content every event.
        TextEditor textEditor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), id);
        textEditor.content.text = content.text;
        textEditor.SaveBackup();
        textEditor.position = position;
        textEditor.style = style;
        textEditor.multiline = multiline;
        textEditor.controlID = id;
        // Keeps cursor and selection inside the freshly loaded text, which may be shorter than on
        // the previous frame.
        textEditor.ClampPos();

        Event evt = Event.current;
        bool change = false;
        Vector2 mosPos = Event.current.mousePosition;
        Vector2 mosPosLocal = Event.current.mousePosition;
        evt.mousePosition = mosPosLocal;
        switch (evt.type) {
            case EventType.MouseDown:
                // A click inside the field takes both mouse capture and keyboard focus before
                // placing the cursor, so the following drag and key events reach this control.
                if (position.Contains(evt.mousePosition)) {
                    StartKeyboard(text);

                    GUIUtility.hotControl = id;
                    GUIUtility.keyboardControl = id;

                    textEditor.MoveCursorToPosition(mosPosLocal);

                    // Double click selects a word and triple click a paragraph, each only when the
                    // skin settings allow it, and later drags extend by whole units.
                    if (Event.current.clickCount == 2 && GUI.skin.settings.doubleClickSelectsWord) {
                        textEditor.SelectCurrentWord();
                        textEditor.DblClickSnap(TextEditor.DblClickSnapping.WORDS);
                        textEditor.MouseDragSelectsWholeWords(true);
                    }
                    if (Event.current.clickCount == 3 && GUI.skin.settings.tripleClickSelectsLine) {
                        textEditor.SelectCurrentParagraph();
                        textEditor.MouseDragSelectsWholeWords(true);
                        textEditor.DblClickSnap(TextEditor.DblClickSnapping.PARAGRAPHS);
                    }
                    evt.Use();
                }
                break;
            case EventType.MouseUp:
                // Only the control that captured the mouse on MouseDown releases it, so a mouse-up
                // elsewhere is ignored.
                if (GUIUtility.hotControl == id) {
                    textEditor.MouseDragSelectsWholeWords(false);
                    GUIUtility.hotControl = 0;
                    evt.Use();
                }
                break;
            case EventType.MouseDrag:
                if (GUIUtility.hotControl == id) {
                    // Shift-drag moves the cursor itself; a plain drag extends the selection from
                    // the anchor.
                    if (evt.shift) {
                        textEditor.MoveCursorToPosition(mosPosLocal);
                    } else {
                        textEditor.SelectToPosition(mosPosLocal);
                    }
                    evt.Use();
                }
                break;
            case EventType.KeyDown:

                if (GUIUtility.keyboardControl != id) {
                    return;
                }

                // Navigation and editing keys handled by the TextEditor count as a change and end
                // processing of this key.
                if (textEditor.HandleKeyEvent(evt)) {
                    evt.Use();
                    change = true;
                    content.text = textEditor.content.text;
                    break;
                }

                // Tab is returned unused so it can still move focus between controls.
                if (evt.keyCode == KeyCode.Tab || evt.character == '\t') {
                    return;
                }

                char c = evt.character;
                // Single-line fields reject Enter unless Alt is held.
                if (c == '\n' && !multiline && !evt.alt) {
                    return;
                }

                Font font = style.font;
                if (!font) {
                    font = GUI.skin.font;
                }
                // A character is inserted only if the style's font, or the skin font when the
                // style has none, has a glyph for it; newline is always accepted.
                if (font.HasCharacter(c) || c == '\n') {
                    textEditor.Insert(c);
                    change = true;
                } else if (c == 0) {
                    if (Input.compositionString.Length > 0) {
                        textEditor.ReplaceSelection(string.Empty);
                        change = true;
                    }
                    evt.Use();
                }
                break;
            case EventType.Repaint:

                if (!activeControlKeyBoard(id)) {
                    // Unfocused fields draw the converted string plainly, with no editor state
                    // involved.
                    style.Draw(position, new GUIContent(text.convStr), id, false);
                } else {
                    DrawTextWithCursor(textEditor, text);
                }
                break;
        }

        evt.mousePosition = mosPos;

        if (GUIUtility.keyboardControl == id) {
            System.Type gUIUtilityType = typeof(GUIUtility);
            System.Reflection.PropertyInfo textFieldInput = gUIUtilityType.GetProperty("textFieldInput", BindingFlags.Public |
                      BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            // Flags to Unity that a text field currently has focus, on every event while this
            // control holds it.
            textFieldInput.SetValue(null, true, null);
        }
        // On any change the new text is copied out, truncated to maxLength again because insertion
        // may have exceeded it, and GUI.changed is raised for the caller.
        if (change) {
            GUI.changed = true;
            content.text = textEditor.content.text;
            if (maxLength >= 0 && content.text.Length > maxLength)
                content.text = content.text.Substring(0, maxLength);
            evt.Use();
        }
    }

    /// <summary>
    /// Converts the text once per call; the converted string sizes the layout rect and is drawn,
    /// while the returned string is always the edited source text.
    /// </summary>
    private static string DoTextField(string text, int maxLength, bool multiline, GUIStyle style, GUILayoutOption[] options) {
        CharSetControl.csRes sText = new CharSetControl.csRes();
        CharSetControl.fixArabicSymbols(text, ref sText, true);

        // Must run on every event in the same order so the id stays stable across frames, as the
        // TextEditor state and focus are keyed on it.
        int id = GUIUtility.GetControlID(FocusType.Keyboard);

        System.Type gUIContentType = typeof(GUIContent);
        System.Reflection.MethodInfo methodInfo = gUIContentType.GetMethod("Temp", BindingFlags.Public |
                  BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static,
                  null, System.Reflection.CallingConventions.Any, new System.Type[] { typeof(string) }, null);

        GUIContent content = (GUIContent)methodInfo.Invoke(null, new object[] { text });

        if (GUIUtility.keyboardControl != id) {
            content = (GUIContent)methodInfo.Invoke(null, new object[] { text });
        } else {
            content = (GUIContent)methodInfo.Invoke(null, new object[] { text + Input.compositionString });
        }

        // Layout size is measured from the converted string so the rect fits what is actually
        // drawn.
        Rect position = GUILayoutUtility.GetRect(new GUIContent(sText.convStr), style, options);
        if (GUIUtility.keyboardControl == id) {
            content = (GUIContent)methodInfo.Invoke(null, new object[] { text });
        }

        DoTextFieldEvents(sText, position, id, content, multiline, maxLength, style);
        string result = content.text;
        UpdateKeyBoard(id, ref result);
        return result;
    }

    /// <summary>
    /// Single-line field in the skin's textField style with no length limit.
    /// </summary>
    public static string TextField(string text, params GUILayoutOption[] options) {
        return DoTextField(text, -1, false, GUI.skin.textField, options);
    }

    public static string TextField(string text, int maxLength, params GUILayoutOption[] options) {
        return DoTextField(text, maxLength, false, GUI.skin.textField, options);
    }

    public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) {
        return DoTextField(text, -1, false, style, options);
    }

    public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) {
        return DoTextField(text, maxLength, false, style, options);
    }

    /// <summary>
    /// Multi-line overloads mirror TextField but pass multiline true and default to the skin's
    /// textArea style.
    /// </summary>
    public static string TextArea(string text, params GUILayoutOption[] options) {
        return DoTextField(text, -1, true, GUI.skin.textArea, options);
    }

    public static string TextArea(string text, int maxLength, params GUILayoutOption[] options) {
        return DoTextField(text, maxLength, true, GUI.skin.textArea, options);
    }

    public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) {
        return DoTextField(text, -1, true, style, options);
    }

    public static string TextArea(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) {
        return DoTextField(text, maxLength, true, style, options);
    }

    /// <summary>
    /// Converts into the shared static buffer and returns its converted string, so the result must
    /// be used before the next conversion.
    /// </summary>
    private static string fixString(string text) {
        CharSetControl.fixArabicSymbols(text, ref mConvText);
        return mConvText.convStr;
    }

    /// <summary>
    /// Each of the following wrappers forwards to the matching GUILayout or GUI call with the
    /// converted string in place of the source text.
    /// </summary>
    public static void Label(string text) {
        GUILayout.Label(fixString(text));
    }

    public static void Label(string text, params GUILayoutOption[] options) {
        GUILayout.Label(fixString(text), options);
    }

    public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) {
        GUILayout.Label(fixString(text), style, options);
    }

    public static void Box(string text, params GUILayoutOption[] options) {
        GUILayout.Box(fixString(text), options);
    }

    public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) {
        GUILayout.Box(fixString(text), style, options);
    }

    public static bool Button(string text, params GUILayoutOption[] options) {
        return GUILayout.Button(fixString(text), options);
    }

    public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) {
        return GUILayout.Button(fixString(text), style, options);
    }

    public static bool RepeatButton(string text, params GUILayoutOption[] options) {
        return GUILayout.RepeatButton(fixString(text), options);
    }

    public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options) {
        return GUILayout.RepeatButton(fixString(text), style, options);
    }

    public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) {
        return GUILayout.Window(id, screenRect, func, fixString(text), options);
    }

    public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options) {
        return GUILayout.Window(id, screenRect, func, fixString(text), style, options);
    }

    /// <summary>
    /// The two-argument Toggle passes the skin's toggle style explicitly, matching the styled
    /// overload.
    /// </summary>
    public static bool Toggle(bool value, string text, params GUILayoutOption[] options) {
        return GUILayout.Toggle(value, fixString(text), GUI.skin.toggle, options);
    }

    public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) {
        return GUILayout.Toggle(value, fixString(text), style, options);
    }

    /// <summary>
    /// Uses fixed-rect GUI.Label rather than layout, so the caller supplies the position.
    /// </summary>
    public static void GLabel(Rect rect, string text, GUIStyle style) {
        GUI.Label(rect, fixString(text), style);
    }
}
