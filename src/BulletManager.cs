using System.Collections.Generic;

/// <summary>
/// Keeps the bullets in flight so a stage restart can take them all back.
/// </summary>
public class BulletManager : MonoSingleton<BulletManager>
{
    List<BulletComponent> bullets = new List<BulletComponent>();

    public void Add(BulletComponent bullet)
    {
        if (!bullets.Contains(bullet))
            bullets.Add(bullet);
    }

    public void Remove(BulletComponent bullet)
    {
        bullets.Remove(bullet);
    }

    public void PopAllDestroy()
    {
        foreach (BulletComponent bullet in bullets.ToArray())
        {
            if (bullet != null)
                bullet.Pop();
        }
        bullets.Clear();
    }
}
