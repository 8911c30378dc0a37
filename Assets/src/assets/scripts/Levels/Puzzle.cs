/*
 * Stores the given PuzzleBonus challenges array itself, without copying it.
 */
using GameSaveData;

public class Puzzle {

    public PuzzleBonus[] challenges;

    public Puzzle(params PuzzleBonus[] challenges) {
        this.challenges = challenges;
    }
}
