/*
 * Change only the alpha of a sprite renderer's or material's color; Color is a struct, so it is
 * read, edited and written back.
 */
using UnityEngine;

public static class RendererExtensions {
    public static void SetSpriteAlpha(this SpriteRenderer renderer, float alpha) {
        Color color = renderer.color;
        color.a = alpha;
        renderer.color = color;
    }

    public static void SetAlpha(this Material material, float alpha) {
        Color color = material.color;
        color.a = alpha;
        material.color = color;
    }
}
