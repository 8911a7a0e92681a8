/*
 * Test actions on one particle system: clear, pause, play, simulate, trigger a sub-emitter, or
 * stop. Stopping first copies the particle's computed current scale into a second system's start
 * size, then plays that second system. Every action returns early when particle is unassigned.
 */
using UnityEngine;

namespace Gardador.SBW
{
	public class ParticleStopAndClearTester : MonoBehaviour
	{
		[SerializeField]
		new ParticleSystem	particle;
		[SerializeField]
		ParticleSystem		target;

		void ClearParticle()
		{
			if( particle == null )
			{
				return;
			}
			
			particle.Clear();
		}

		void StopParticle()
		{
			if( particle == null )
			{
				return;
			}

			// The scale is read before Stop and Clear run, so it reflects the particles still
			// alive.
			ParticleSystemStartScaleSynchronize();
			// StopEmitting without children halts new emission on this system only. Clear then
			// removes the remaining particles at once.
			particle.Stop( false, ParticleSystemStopBehavior.StopEmitting );
			
			target.Play();
			particle.Clear();
		}

		void PauseParticle()
		{
			if( particle == null )
			{
				return;
			}

			particle.Pause( false );
		}

		void PlayParticle()
		{
			if( particle == null )
			{
				return;
			}

			particle.Play( false );
		}
		
		void SimulateParticle()
		{
			if( particle == null )
			{
				return;
			}

			// Advances one second on this system only, without children and without restarting.
			particle.Simulate( 1.0f, false, false );
		}
		
		void TriggerSubEmitter()
		{
			if( particle == null )
			{
				return;
			}

			// Index 0 fires the first sub-emitter in the list.
			particle.TriggerSubEmitter( 0 );
		}

		/// <summary>
		/// パーティクルのスケールアニメーションの最後のスケールを取得し
		/// 対象のパーティクルのスケールを変更します。再同期をとるという
		/// 役割を持つと思います
		/// </summary>
		void ParticleSystemStartScaleSynchronize()
		{
			if( particle == null )
			{
				return;
			}

			if( target == null )
			{
				return;
			}

			Debug.Log( $"time {particle.time} {particle.main.startLifetime.constant}" );
			var sizeOverLifetime = particle.sizeOverLifetime;
			Debug.Log( $"Multiplier {sizeOverLifetime.xMultiplier} {sizeOverLifetime.yMultiplier} {sizeOverLifetime.zMultiplier}" );
			Debug.Log( $"{particle.main.startSizeX.constant} {particle.main.startSizeY.constant} {particle.main.startSizeZ.constant}" );

			var scale = particle.CalculateParticleScale( particle.GetParticleProgress( true ) );
			Debug.Log( $"scale {scale}" );

			var main = target.main;
			// The main module is a handle onto the system, so these assignments take effect on
			// target without writing main back.
			main.startSizeX = new ParticleSystem.MinMaxCurve( scale.x );
			main.startSizeY = new ParticleSystem.MinMaxCurve( scale.y );
			main.startSizeZ = new ParticleSystem.MinMaxCurve( scale.z );
		}
	}
}
