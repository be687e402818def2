/// <summary>
/// A skill bullet drawn as a particle: it flies and hits like any BulletManager bullet, from the
/// skill's own start offset.
/// </summary>
public class BulletSkillParticleManager : BulletManager
{
}
