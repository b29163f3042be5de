/*
 * Checks bullets, bombs and pausing on the SceneTest helpers, advancing the scene 0.1 s per
 * Engine.Frame. Bullets get a 1 s lifespan and kill mask 1. The asserts check which objects end up
 * switched off, where the explosion effects moved and how bodies were pushed.
 */
using UnityEngine;
using Xunit;

public class GameManagerTests : SceneTest
{
    static BulletRB SpawnBullet()
    {
        return Engine.Spawn<BulletRB>("Bullet", b =>
        {
            b.rb = b.gameObject.AddComponent<Rigidbody>();
            // Mask 1 covers layer 0 only.
            b.lifespan = 1;
            b.killMask = 1;
        });
    }

    static void Frames(int count)
    {
        for (int frame = 0; frame < count; frame++)
        {
            Engine.Frame(0.1f);
        }
    }

    [Fact]
    public void BulletExplodesAfterItsLifespan()
    {
        GameObject[] explosions = SpawnGameManager(10);
        GameObject near = Body("Enemy", 20);
        GameObject far = Body("Enemy", 40);
        GameObject otherLayer = Body("Enemy", 15, 3);
        GameObject tree = Body("Tree", 5);
        BulletRB bullet = SpawnBullet();

        Frames(1);
        Assert.Equal(10f, bullet.rb.velocity.z);
        // Ten frames bring game time to about the 1 s lifespan, and the bullet is still on. Three
        // more frames carry it past.
        Frames(9);
        Assert.True(bullet.gameObject.activeSelf);
        Assert.True(near.activeSelf);

        Frames(3);
        Assert.False(bullet.gameObject.activeSelf);
        Assert.Equal(bullet.transform.position, explosions[1].transform.position);
        Assert.False(near.activeSelf);
        Assert.True(far.activeSelf);
        // otherLayer is spared although it stands at 15, nearer than near at 20.
        Assert.True(otherLayer.activeSelf);
        Assert.True(tree.activeSelf);
        // The tree at 5 is pushed back toward negative z without being switched off. far at 40
        // gets no push at all.
        Assert.True(tree.GetComponent<Rigidbody>().velocity.z < 0);
        Assert.Equal(0f, far.GetComponent<Rigidbody>().velocity.z);
    }

    [Fact]
    public void BulletSwitchedOffNeverExplodes()
    {
        SpawnGameManager(10);
        GameObject near = Body("Enemy", 5);
        BulletRB bullet = SpawnBullet();
        Frames(1);
        // Once switched off, the bullet never explodes, even 2 s past its lifespan.
        bullet.gameObject.SetActive(false);
        Frames(20);
        Assert.True(near.activeSelf);
    }

    [Fact]
    public void BombSetsOffTheBombsAroundIt()
    {
        GameObject[] explosions = SpawnGameManager(10);
        GameObject first = Body("Enemy", 0);
        GameObject second = Body("Enemy", 8);
        GameObject chained = Body("Enemy", 16);
        GameObject far = Body("Enemy", 30);
        first.AddComponent<BombOnDisable>();
        second.AddComponent<BombOnDisable>();

        // The first bomb at 0 reaches second at 8, and that bomb reaches chained at 16. far at 30
        // is beyond both. Explosion 0 ends at z 8, where the last bomb went off.
        first.SetActive(false);
        Assert.False(second.activeSelf);
        Assert.False(chained.activeSelf);
        Assert.True(far.activeSelf);
        Assert.Equal(8f, explosions[0].transform.position.z);
    }

    [Fact]
    public void LosingTheFocusPausesTheGame()
    {
        GeneralManager general = StartGeneralManager();
        // With no GameManager and no frame run yet, losing focus leaves the time scale at 1.
        general.gameObject.SendMessage("OnApplicationFocus", false);
        Assert.Equal(1f, Time.timeScale);

        SpawnGameManager(10);
        BulletRB bullet = SpawnBullet();
        Frames(1);
        general.gameObject.SendMessage("OnApplicationFocus", false);
        Assert.Equal(0f, Time.timeScale);
        // A time scale of 0 makes deltaTime 0, so game time stands still and the lifespan never
        // runs out.
        Frames(20);
        Assert.True(bullet.gameObject.activeSelf);
    }
}
