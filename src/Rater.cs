/*
 * Declares the game's rater, with no members beyond the library base it derives from.
 */
using MIVEFEN.Rater.Standard;

public class Rater : StandardRaterBase<Rater> {
}
