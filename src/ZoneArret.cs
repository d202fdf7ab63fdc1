/*
 * Sets a zone's mesh material according to whether it is spotted, choosing the spotted material
 * from the global difficulty level.
 */
using UnityEngine;

public class ZoneArret : MonoBehaviour {

    public MeshRenderer _renderer;
    public Material _spottedXS;
    public Material _spottedS;
    public Material _spottedM;
    public Material _spottedL;
    public Material _notspotted;

    /// <summary>
    /// Met à jour le matériau en fonction de l'état de la zone : "spotted" ou non.
    /// </summary>
    public void SetMaterial(bool isSpotted)
    {
        if (isSpotted)
        {
            // Difficulty 0, 1 and 2 select the XS, S and M materials; any other value, including
            // negatives and 3 or above, selects L.
            switch (Persistant.iDifficulty)
            {
                case 0:
                    _renderer.material = _spottedXS;
                    break;
                case 1:
                    _renderer.material = _spottedS;
                    break;
                case 2:
                    _renderer.material = _spottedM;
                    break;
                default:
                    _renderer.material = _spottedL;
                    break;
            }
        }
        else
        {
            _renderer.material = _notspotted;
        }
    }
}
