/*
 * Static helpers that create and init each action type, plus the easing curves; each curve maps
 * normalized time 0..1 to eased progress ending at 1.
 */
using UnityEngine;


///<summary>/ Action生成クラス</summary>
public class BaseUIActionFactory {

	///<summary>/ 目標へ動かす
	///c(float duration, Vector2 targetPos)<summary>
	public static BaseUIMove addMove( float duration, Vector2 targetPos ) {

		BaseUIMove move = new BaseUIMove();
		move.init( duration,targetPos);
        return move;
	}

	///<summary>/ 拡大・縮小
	///c(float duration, Vector2 targetScale)<summary>
	public static  BaseUIScale addScale( float duration, Vector2 targetScale) {

		BaseUIScale bscale = new BaseUIScale();
		bscale.init( duration ,targetScale );
		return bscale;
	}
	
	//////<summary>/ 目標アルファ値へ動く</summary>
	//////<param name="alpha">目的アルファ値</param>
	//////<param name="duration">/ 時間</param>
	public static BaseUIFadeTo addFadeTo( float duration, float alpha) {

		BaseUIFadeTo bfade = new BaseUIFadeTo();
		bfade.init( duration, alpha);
		return bfade;
	}
	
	///<summary>/ 時間待ち
	///c(float duration)</summary>
	public static BaseUIDelayTime addDelayTime( float duration) {

		BaseUIDelayTime delaytime = new BaseUIDelayTime();
		delaytime.init( duration );
		return delaytime;
	}
	
	///<summary>/ 加速しながら移動
	///c(Action action)</summary>
    public static BaseUIEaseExponentOut addEaseExponentOut( BaseUIAction action ) {

		BaseUIEaseExponentOut eout = new BaseUIEaseExponentOut();
		// The wrapper copies the action's length when it is created, so the action must already be
		// inited, as the factory methods above ensure.
		eout.init ( action );
		return eout;
	}
	
	///<summary>/ 跳ねる
	///c(Action action)</summary>
    public static BaseUIEaseElasticOut addEaseElasticOut( BaseUIAction action ,float period = 0.3f ) {

		BaseUIEaseElasticOut eout = new BaseUIEaseElasticOut();
		eout.init ( action,period );
		return eout;
	}
	
	///<summary>/ バウンド
	///c(Action action)</summary>
    public static BaseUIEaseBounceOut addEaseBounceOut( BaseUIAction action ) {

		BaseUIEaseBounceOut eout = new BaseUIEaseBounceOut();
		eout.init ( action );
		return eout;
	}
	
	///<summary>/ プログレッシブ (1つ１つ順番に)
	///c(params Action[] actions)</summary>
    public static BaseUISequence addSequence( params BaseUIAction[] actions ) {

		BaseUISequence seq = new BaseUISequence();
		// The sequence's length becomes the sum of its actions' lengths, so they must be inited
		// before being passed.
		seq.init ( actions );
		return seq;
	}

	///<summary>/ 並列
	///c(params Action[] actions)</summary>
    public static BaseUISpawn addSpawn( BaseUIAction[] actions) {

		// Takes a plain array, not params; passing null gives an empty spawn of length 0, which is
		// how BaseUIElement.runAction creates one.
		BaseUISpawn spawn = new BaseUISpawn();
		spawn.init ( actions );
		return spawn;
	}

	// easeExponentOutのエミュレーター
	//動かす際にeaseを使用
	public static float easeExponentOut(float time) {
		// Computes 1 - 2^(-10t), forced to exactly 1 at t >= 1 because the formula only approaches
		// 1; t = 0.5 gives 1 - 1/32 = 0.96875.
		return ( time >= 1.0f ) ? 1.0f : -Mathf.Pow( 2, -10 * time / 1.0f ) + 1;
	}

	// easeElasticOutのエミュレーター
	//動かす際にeaseを使用
	public static float easeElasticOut(float time,float period) {
		float newT = 0.0f;
		if (time <= 0.0f || time >= 1.0f) {
			newT = time;
		} else {
			// s is a quarter period, which makes the formula equal 0 at t = 0 since sin(-π/2) =
			// -1; t at or outside 0..1 is returned unchanged.
			float s = period / 4.0f; 
			newT = Mathf.Pow(2, -10.0f * time) * Mathf.Sin((time - s) * Mathf.PI * 2.0f / period) + 1.0f; 
		}
		return newT;
	}

	// バウンドのエミュレーター
	public static float easeBounceOut(float time) {
		

		// Four parabolic arcs scaled by 7.5625 = 2.75²: the first reaches 1 at t = 1/2.75, later
		// arcs dip to 0.75, 0.9375 and 0.984375, and at t = 1 the last gives 7.5625·(0.125/2.75)²
		// + 0.984375 = 1.
		if (time < (1.0f / 2.75f)) {
			return 7.5625f * time * time;
		} else if (time < (2 / 2.75f)) {
			time -= (1.5f / 2.75f);
			return 7.5625f * time * time + 0.75f;
		} else if (time < (2.5f / 2.75f)) {
			time -= (2.25f / 2.75f);
			return 7.5625f * time * time + 0.9375f;
		}
		
		time -= (2.625f / 2.75f);
		return 7.5625f * time * time + 0.984375f;
	}
}
