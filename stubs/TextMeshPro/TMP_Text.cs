// Stand-in for TextMeshPro's text components: the text set is the text read back (format overloads applied), styling values are held; no glyph is laid out or drawn.
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum HorizontalAlignmentOptions
    {
        Left = 1,
        Center = 2,
        Right = 4,
        Justified = 8,
        Flush = 16,
        Geometry = 32
    }

    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Top = 258,
        TopRight = 260,
        TopJustified = 264,
        Left = 513,
        Center = 514,
        Right = 516,
        Justified = 520,
        BottomLeft = 1025,
        Bottom = 1026,
        BottomRight = 1028,
        BottomJustified = 1032,
        BaselineLeft = 2049,
        Baseline = 2050,
        BaselineRight = 2052,
        MidlineLeft = 4097,
        Midline = 4098,
        MidlineRight = 4100,
        CaplineLeft = 8193,
        Capline = 8194,
        CaplineRight = 8196,
        Converted = 65535
    }

    public enum TextOverflowModes
    {
        Overflow,
        Ellipsis,
        Masking,
        Truncate,
        ScrollRect,
        Page,
        Linked
    }

    public abstract class TMP_Asset : ScriptableObject
    {
        public int hashCode
        {
            get
            {
                int hash = 0;
                foreach (char character in name)
                {
                    hash = ((hash << 5) + hash) ^ character;
                }
                return hash;
            }
        }

        public Material material { get; set; }
    }

    public class TMP_FontAsset : TMP_Asset
    {
        static TMP_FontAsset defaultFont;

        // The placeholder every text starts with, as TextMeshPro gives each text its settings' default font asset.
        internal static TMP_FontAsset Default
        {
            get
            {
                if (defaultFont == null)
                {
                    // The placeholder gets no material, so fontSharedMaterial reads null until a
                    // material is set, whereas a real default font asset comes with its material.
                    defaultFont = CreateInstance<TMP_FontAsset>();
                    defaultFont.name = "Default Font Asset";
                }
                return defaultFont;
            }
        }
    }

    public class TMP_SpriteAsset : TMP_Asset
    {
    }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        static readonly Regex tags = new Regex("<[^<>]*>");
        static readonly Regex formatItems = new Regex(@"\{(\d)(?::(\d+))?\}");

        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected TMP_SpriteAsset m_spriteAsset;
        [SerializeField] protected Material m_fontMaterial;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected float m_fontSizeMin = 18f;
        [SerializeField] protected float m_fontSizeMax = 72f;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected TextOverflowModes m_overflowMode;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected float m_lineSpacing;
        [SerializeField] protected float m_characterSpacing;
        [SerializeField] protected Vector4 m_margin;
        [SerializeField] protected int m_maxVisibleCharacters = 99999;
        TMP_TextInfo info;

        public virtual string text
        {
            get
            {
                return m_text;
            }
            set
            {
                m_text = value ?? string.Empty;
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// Unlike TextMeshPro, which returns the stored font as it is, reading a null font here
        /// stores and returns the shared placeholder, so the getter never gives null and setting
        /// null only lasts until the next read.
        /// </summary>
        public TMP_FontAsset font
        {
            get
            {
                return m_fontAsset != null ? m_fontAsset : (m_fontAsset = TMP_FontAsset.Default);
            }
            set
            {
                m_fontAsset = value;
            }
        }

        public TMP_SpriteAsset spriteAsset
        {
            get
            {
                return m_spriteAsset;
            }
            set
            {
                m_spriteAsset = value;
            }
        }

        public virtual Material fontSharedMaterial
        {
            get
            {
                return m_fontMaterial != null ? m_fontMaterial : font.material;
            }
            set
            {
                m_fontMaterial = value;
            }
        }

        /// <summary>
        /// This returns the shared material; TextMeshPro instead gives this text its own copy, so a
        /// change made through it here reaches every text that uses the same material.
        /// </summary>
        public virtual Material fontMaterial
        {
            get
            {
                return fontSharedMaterial;
            }
            set
            {
                m_fontMaterial = value;
            }
        }

        public float alpha
        {
            get
            {
                return color.a;
            }
            set
            {
                Color current = color;
                current.a = value;
                color = current;
            }
        }

        public float fontSize
        {
            get
            {
                return m_fontSize;
            }
            set
            {
                m_fontSize = value;
            }
        }

        public float fontSizeMin
        {
            get
            {
                return m_fontSizeMin;
            }
            set
            {
                m_fontSizeMin = value;
            }
        }

        public float fontSizeMax
        {
            get
            {
                return m_fontSizeMax;
            }
            set
            {
                m_fontSizeMax = value;
            }
        }

        public bool enableAutoSizing
        {
            get
            {
                return m_enableAutoSizing;
            }
            set
            {
                m_enableAutoSizing = value;
            }
        }

        public TextAlignmentOptions alignment
        {
            get
            {
                return m_textAlignment;
            }
            set
            {
                m_textAlignment = value;
            }
        }

        /// <summary>
        /// TextMeshPro keeps horizontal and vertical alignment apart; here both come from the
        /// combined value's low and high bytes, e.g. setting Right (4) on TopLeft (257) keeps 257
        /// &amp; 0xFF00 = 256 and gives 260, TopRight.
        /// </summary>
        public HorizontalAlignmentOptions horizontalAlignment
        {
            get
            {
                return (HorizontalAlignmentOptions)((int)m_textAlignment & 0xFF);
            }
            set
            {
                m_textAlignment = (TextAlignmentOptions)(((int)m_textAlignment & 0xFF00) | (int)value);
            }
        }

        public TextOverflowModes overflowMode
        {
            get
            {
                return m_overflowMode;
            }
            set
            {
                m_overflowMode = value;
            }
        }

        public bool richText
        {
            get
            {
                return m_isRichText;
            }
            set
            {
                m_isRichText = value;
            }
        }

        public float lineSpacing
        {
            get
            {
                return m_lineSpacing;
            }
            set
            {
                m_lineSpacing = value;
            }
        }

        public float characterSpacing
        {
            get
            {
                return m_characterSpacing;
            }
            set
            {
                m_characterSpacing = value;
            }
        }

        public Vector4 margin
        {
            get
            {
                return m_margin;
            }
            set
            {
                m_margin = value;
            }
        }

        public int maxVisibleCharacters
        {
            get
            {
                return m_maxVisibleCharacters;
            }
            set
            {
                m_maxVisibleCharacters = value;
            }
        }

        // Glyphs are never laid out, so there is no measured size.
        public float preferredWidth => 0f;

        public float preferredHeight => 0f;

        /// <summary>
        /// Each read here recounts the characters first; TextMeshPro returns the info from its last
        /// layout.
        /// </summary>
        public TMP_TextInfo textInfo
        {
            get
            {
                ForceMeshUpdate();
                return info;
            }
        }

        // Counts the characters left once rich-text tags are stripped (a sprite tag counts as one character).
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            // Both arguments are ignored, so the count is made even on an inactive object; any
            // text between < and > is dropped, even a name TextMeshPro would show as plain text,
            // and the count is UTF-16 units, so "<b>Hi</b><sprite=0>" gives "Hi□", 3.
            string visible = m_isRichText ? tags.Replace(m_text, match => match.Value.StartsWith("<sprite") ? "\u25a1" : string.Empty) : m_text;
            info ??= new TMP_TextInfo { textComponent = this };
            info.characterCount = visible.Length;
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public void SetText(string sourceText, bool syncTextInputBox)
        {
            text = sourceText;
        }

        public void SetText(StringBuilder sourceText)
        {
            text = sourceText?.ToString();
        }

        public void SetText(string sourceText, float arg0)
        {
            SetFormatted(sourceText, arg0);
        }

        public void SetText(string sourceText, float arg0, float arg1)
        {
            SetFormatted(sourceText, arg0, arg1);
        }

        public void SetText(string sourceText, float arg0, float arg1, float arg2)
        {
            SetFormatted(sourceText, arg0, arg1, arg2);
        }

        // {n} writes argument n, {n:d} writes it with d decimals.
        void SetFormatted(string format, params float[] arguments)
        {
            text = formatItems.Replace(format ?? string.Empty, match =>
            {
                int index = match.Groups[1].Value[0] - '0';
                if (index >= arguments.Length)
                {
                    return string.Empty;
                }
                return match.Groups[2].Success ? arguments[index].ToString("F" + match.Groups[2].Value, CultureInfo.InvariantCulture) : arguments[index].ToString(CultureInfo.InvariantCulture);
            });
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
