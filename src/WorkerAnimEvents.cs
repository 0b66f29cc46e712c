/*
 * Receives animation event calls from a worker model and turns them into sounds and dig particles
 * chosen by the building its parent Worker is working on. The worker property finds the Worker up
 * the hierarchy on first use and fills fx at that moment. WoodSnd reads worker before fx, so fx is
 * ready.
 */
using UnityEngine;

[System.Serializable]
public class WorkerAnimEvents : MonoBehaviour
{

    Worker _worker;

    public virtual Worker worker
    {
        get
        {
            if (_worker)
                return _worker;

            _worker = (Worker)GetComponentInParent(typeof(Worker));
            if (!_worker) {

				print("worker script not found!");

				return null;

			}
			
			// The order wood, stone, crystall matches the FXAnims values that WoodSnd switches on.
			fx = new  ParticleSystem[] {
				(ParticleSystem)_worker.transform.FindChild("sfx/dig_wood").GetComponent(typeof(ParticleSystem)),
				(ParticleSystem)_worker.transform.FindChild("sfx/dig_stone").GetComponent(typeof(ParticleSystem)),
				(ParticleSystem)_worker.transform.FindChild("sfx/dig_crystall").GetComponent(typeof(ParticleSystem))
			};

            return _worker;
        }
    }

    public virtual void UseSnd()
    {
        if (worker.workedBuilding)
        {
            // Only field and berrybush play a sound.
            switch (worker.workedBuilding.building.Name.ToLower())
            {
                case "field":
                case "berrybush":
                    {
						bgMusic.inst.playforce("food_grab_sound");
                    }
                    break;
                default:
                    {
                    }
                    break;
            }
        }
    }

    public virtual void WaterSnd()
    {
        bgMusic.inst.playforce("watering");
    }

    ParticleSystem[] fx;

    public virtual void WoodSnd()
    {
        if (worker.workedBuilding)
        {
            string n = worker.workedBuilding.building.Name.ToLower();
            switch (n)
            {
                case "tree":
                case "woodblock":
                    {
                        bgMusic.inst.playforce("wood_chop");
                    }
                    break;
                case "rock":
                case "rockmountain":
                    {
                        bgMusic.inst.playforce("axe_chop");
                    }
                    break;
                default:
                    {
                    }
                    break;
            }
        }

        // Moves the shared parent of the dig particles to the target building's PosZ minus 100,
        // keeping x and y.
        float z = worker.TargetBuilding.PosZ - 100;
		var newpos = fx[0].transform.parent.position;
		newpos.z = z;
		fx[0].transform.parent.position = newpos;
		
		// Dig particles play even when there is no workedBuilding and no sound was chosen.
		switch ( worker.FXAnim ) {
			
		case Worker.FXAnims.Wood:
		{
			fx[0].Play();
		}
			break;
		case Worker.FXAnims.Stone:
		{
			fx[1].Play();
		}
			break;
		case Worker.FXAnims.Crystall:
		{
			fx[2].Play();
		}
			break;
		}
		
    }

    public virtual void Main()
    {

    }
}
