/*
 * Fits a string into a TextMesh of fixed width, cutting it and adding "..." when the summed glyph
 * advances pass fitInWidth. SetText stores the text and resets the retry state, and Refresh
 * measures and writes it. When a glyph is missing or has no advance yet, Retry reruns Refresh
 * later with a doubling delay.
 */
using UnityEngine;

public class TextMeshBox : MonoBehaviour
{
    public TextMesh display;

    public float fitInWidth = 10;

    private string fullText;

    private int   retries;
    private int   maxRetries = 3;

    private float retryDelay;
    private float minRetryDelay = 0.5f;

    public void SetText( string text )
    {
        fullText    = text;
        retries     = 0;
        retryDelay  = minRetryDelay;
        
        // Drops a Retry still pending from earlier text, so the count and delay start over for the
        // new text.
        this.CancelInvoke(Retry);
        
        Refresh( display.font );
    }

    private void Refresh( Font font )
    {
        bool addDots    = false;
        bool fontAccess = false;

        float currentWidth = 0;

        float lScale = transform.localScale.x;

        int i = 0;

        for ( ; i < fullText.Length; ++i )
        {
            char c = fullText[i];

            CharacterInfo charInfo;

            if ( font.GetCharacterInfo( c, out charInfo, display.fontSize, display.fontStyle ) )
            {
                if ( charInfo.advance <= 0 )
                {
                    fontAccess = true;
                }

                // Each glyph adds advance * 0.1 * x scale. The loop breaks at the first character
                // that pushes the total past fitInWidth, leaving i on that character.
                currentWidth += ( charInfo.advance * 0.1f * lScale );

                if ( currentWidth > fitInWidth )
                {
                    addDots = true;
                    break;
                }
            }
            else
            {
                // This should have this character for us to print
                fontAccess = true;
            }
        }

        if ( addDots )
        {
            char dot = '.';

            CharacterInfo dotInfo;
            float         dotSize = 0;

            if ( font.GetCharacterInfo( dot, out dotInfo, display.fontSize, display.fontStyle ) )
            {
                // The dots cost two full advances plus one glyph width. With no dot glyph, dotSize
                // stays 0.
                dotSize = ( dotInfo.advance * 2 + dotInfo.glyphWidth ) * 0.1f * lScale;
            }

            // Takes off the cut character's width, then drops characters from the end while the
            // kept text and the dots '...' go over the width threshold.
            CharacterInfo cutInfo;
            // Example: fitInWidth 10, each glyph 2 wide, dots 2.8, text ABCDEFG. The scan stops at
            // i = 5 with width 12, and this loop takes the width back to 10, then 8, then 6 at i =
            // 3. There 6 + 2.8 fits, which gives ABC....
            do
            {
                font.GetCharacterInfo( fullText[ i ], out cutInfo, display.fontSize, display.fontStyle );
                currentWidth -= cutInfo.advance * 0.1f * lScale;
            }
            while ( i > 0 && ( currentWidth + dotSize ) > fitInWidth && --i > 0 );

            display.text = fullText.Substring( 0, i ) + "...";
        }
        else
        {
            display.text = fullText;
        }

        if ( fontAccess && retries < maxRetries )
        {
            // Delays run 0.5, 1 and 2 seconds because Retry doubles the delay before refreshing.
            // After three retries, no more are scheduled even if glyphs are still missing.
            this.Invoke(Retry, retryDelay);
        }
    }

    void Retry()
    {
        retries++;
        retryDelay *= 2;
        Refresh( display.font );
    }

    bool FontHasAllCharacters( Font font, string text )
    {
        bool allChars = true;

        for ( int i = 0; i < text.Length; ++i )
        {
            if ( !font.HasCharacter( text[ i ] ) )
            {
                allChars = false;
                break;
            }
        }

        return allChars;
    }

    string GetTag()
    {
        return "[TextMeshBox] ";
    }
}
