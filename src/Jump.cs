/*
 * Lets the player vault over a blocking tile, such as a chest, wall, breakable block or bomb, onto
 * the tile two steps ahead. It works only when that landing tile can be walked on. While the
 * coroutine moves the player there, movement is disabled and the player is invulnerable. Both are
 * restored, and isJumping cleared, once landing and most of the jump animation are done.
 */
using System.Collections;
using UnityEngine;
using Utility.Audio;

public class Jump : ActiveItem
{
    /// <summary>
    /// Prevents a second jump from starting while one is in progress.
    /// </summary>
    public bool isJumping;
    public float jumpSpeed;

    protected override bool UseInternal(Player player)
    {
        // A direction must have been input, since both the blocking tile and the landing tile are
        // measured from it.
        if (isJumping == false && player.LatestInputDirection != default)
        {
            Point player_direction = player.GetLatestInputDirection();
            Point blocked_tile = player.Tile + player_direction;
            Point target_tile = player.Tile + player_direction * 2;
            // Only a blocking tile directly ahead allows the jump; open ground or other tile types
            // make it fail.
            TileType tile_type = player.GetTileType(blocked_tile, true);

            switch (tile_type)
            {
                case TileType.CHEST_COMMON:
                case TileType.CHEST_RARE:
                case TileType.CHEST_SPECIAL:
                case TileType.CHEST_INDESTRUCTIBLE:
                case TileType.CHEST_INDESTRUCTIBLE_COIN_SLOT:
                case TileType.CHEST_INDESTRUCTIBLE_PINATA:
                case TileType.CHEST_INDESTRUCTIBLE_TIMER:
                case TileType.INDESTRUCTIBLE:
                case TileType.DESTRUCTIBLE:
                case TileType.BOMB:
                    // A non-traversable landing tile cancels the jump, and Use returns false.
                    if (player.IsTraversable(target_tile) == false)
                    {
                        break;
                    }

                    AudioManager.Instance.Play(AudioTrigger.ABILITY_JUMP);
                    player.ChangeAnimationState("Jump", player.GetDirection());
                    player.DisableMovement(Player.InputFlags.All, false);
                    player.isInvulnerable = true;
                    isJumping = true;
                    player.StartCoroutine(MoveToPosition(new Vector3(target_tile.x, 0, target_tile.y), player));

                    return true;
            }
        }

        return false;
    }

    private IEnumerator MoveToPosition(Vector3 target_position, Player player)
    {
        Vector3 startPosition = player.transform.position;
        Vector3 targetPosition = target_position;
        // Travel time is distance over speed. For example, two tiles at a jumpSpeed of 4 takes 0.5
        // seconds.
        float duration = Vector3.Distance(startPosition, targetPosition) / this.jumpSpeed;
        float time = 0;

        // Lerp clamps its factor at 1; the loop ends once time reaches the duration and the
        // position is then set to the target.
        while (time < duration)
        {
            yield return null;
            time += Time.deltaTime;
            player.transform.position = Vector3.Lerp(startPosition, targetPosition, time / duration);
        }
        // Snaps to the exact target, since the last frame's time can overshoot the duration.
        player.transform.position = targetPosition;

        // Keeps the player invulnerable and locked until half a second before the current
        // animation state ends.
        yield return new WaitForSeconds(player.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).length - 0.5f);
        player.isInvulnerable = false;
        isJumping = false;
        player.ReactivateMovement();
    }
}
