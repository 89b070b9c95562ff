/*
 * Lists the three states a button can take: inactive, active and pressed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Schilderwald.Buttons
{
    public enum MyButtonState
    {
        inactive,
        active,
        pressed
    }
}
