/*
 * Builds the image-pair edges of a mosaic graph from per-image feature points. Run pools every
 * image's features, finds each feature's nearest neighbours in other images and counts these
 * matches for each image pair. It keeps a short list of candidate pairs per image, matches each
 * pair's features against a search index built for the second image, optionally filters the
 * matches, and estimates a transform per pair. Work runs as parallel jobs or sequentially.
 * `syncRoot` guards the shared result collections and `syncRootProgress` guards the progress
 * counter, which runs over 0–200, 200–900 and 900–1000 of a 1000 span. A stop or a failed job
 * leaves `Edges` as an empty dictionary.
 */
using System;
using Checks = CalneDor.Core.Checks;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using CalneDor.Base;
using CalneDor.Core;
using CalneDor.Core.Collections;
using CalneDor.Core.Debug;
using CalneDor.Core.Jobs;
using MathNet.Numerics.LinearAlgebra;

namespace CalneDor.Stitching
{
	public sealed class GeneralRecognizer : Recognizer
	{
		/// <summary>
		/// Block size for splitting the pooled feature list into work items; 2500 features become
		/// (0,1000), (1000,1000) and (2000,500).
		/// </summary>
		private const Int32 k_NniSizeLimit = 1000;

		protected override ProcessingModes AllowedProcessingModes {get {return ProcessingModes.One | ProcessingModes.Many;}}

		public GeneralRecognizer( Transform transform, LensModel lensModel,
			PictureProvider pictureProvider, Dictionary<Int32, MosaicGraphNode> nodes, Dictionary<Int32, List<Feature>> features )
			: base( transform, lensModel, pictureProvider, nodes, features )
		{}

		protected override void Run( Object data )
		{
			Checks.CheckType( data, typeof(GeneralRecognizerData), false );
			var runData = (GeneralRecognizerData) data;

			// `syncRoot` guards `all_nn`, `nn_cache`, `nn2`, `all_nn2` and `all_edges`;
			// `syncRootProgress` guards `done_count` and `progress`.
			Object syncRoot = new Object();
			Object syncRootProgress = new Object();

			#region Search for near neighbors

			// Positions in this pooled list are the keys of `all_nn`, and later code uses them to
			// index back into it.
			var features = new List<Feature>();
			foreach ( var f in Features.Values ) {features.AddRange( f );}

			var nns = NearNeighborSearch.FromType( runData.NearNeighborSearchType, runData.NearNeighborSearchData );
			nns.Initialize( features );

			var all_nn = new Dictionary<Int32, NearNeighbor[]>();

			// Asks for one more than the limit, capped at the pool size. If the search returns the
			// query feature itself, it shares its node index and the same-image check drops it.
			var knn = Math.Min( runData.FeatureMatchingLimit+1, features.Count );
			Int64 progress = 0, progress_span = 1000;
			Int32 done_count = 0, all_count = features.Count;
			// With 25 features the status is updated every 2 features; with fewer than 10 the step
			// is clamped to 1 so the modulo never divides by zero.
			Int32 step = Math.Max( all_count/10, 1 ); // UpdateStatus is an expensive function, so we want to call it rarely

			UpdateStatus( progress, progress_span, "", "" );

			Action<KeyValuePair<Int32,Int32>> list_nn = delegate( KeyValuePair<Int32,Int32> idx )
			{
				Int32 index_start = idx.Key;
				Int32 index_count = idx.Value;

				for ( Int32 k=0, index_local=index_start; k<index_count; ++k, ++index_local ) {
					var f = features[index_local];
					var list = new List<NearNeighbor>( runData.FeatureMatchingLimit );
					foreach ( var n in nns.Search(f,knn) ) {
						var nf = n.Feature;
						// Matches inside the same image are useless for stitching, so only
						// cross-image neighbours are kept.
						if ( f.IndexNode==nf.IndexNode ) {continue;}
						list.Add( n );
					}
					// Features with fewer than two cross-image neighbours are not recorded at all.
					if ( list.Count>=2 ) {
						lock (syncRoot) {all_nn.Add( index_local, list.ToArray() );}
					}

					// Maps this phase onto 0–200; 500 of 1000 features done gives 100.
					lock (syncRootProgress) {++done_count;if( done_count%step == 0 ) {progress = done_count*200/all_count; UpdateStatus( progress, progress_span, "", "" );}}
				}
			};

			Int32 fc = features.Count;
			Int32 block = fc/k_NniSizeLimit;
			Int32 left = (fc%k_NniSizeLimit);
			// With fewer than 1000 features `block` is 0 and the single entry is (0, fc); with no
			// features the array is empty.
			Int32 count = (left==0) ? block : block + 1;
			var e = new KeyValuePair<Int32,Int32>[count];
			Int32 i= 0, j = 0;
			for ( ; i<block; ++i ) {e[i] = new KeyValuePair<Int32,Int32>( j, k_NniSizeLimit ); j += k_NniSizeLimit;}
			if ( left!=0 ) {e[count-1] = new KeyValuePair<Int32,Int32>( fc-left, left );}

			if ( ProcessingOptions.IsParallel ) {
				var job = new AggregateJob( e.Select( i2 => new KeyValuePair<Job,Object>( new ParametrizedActionJob<KeyValuePair<Int32,Int32>>(list_nn), i2) ).ToList() );
				job.CheckStopEvent += OnJobCheckStop;
				var si = job.Start( null );
				job.CheckStopEvent -= OnJobCheckStop;
				job.Dispose();
				// A failed or stopped job reports its status and publishes an empty edge set.
				if ( si.Status!=JobStatus.Success ) {UpdateStatus( si, false ); Edges = new Dictionary<Int32,Dictionary<Int32,MosaicGraphEdge>>(); return;}
			} else {
				foreach ( var i2 in e ) {
					list_nn( i2 );
					if ( CheckStop() ) {Edges = new Dictionary<Int32,Dictionary<Int32,MosaicGraphEdge>>(); return;}
				}
			}

			if ( all_nn.Count==0 ) {Edges = new Dictionary<Int32,Dictionary<Int32,MosaicGraphEdge>>(); return;}

			if ( DebugUtils.GetLevel( typeof(Recognizer) )==DebugLevel.IntermediateData ) {
				DebugDrawFeatures( PictureProvider, Nodes, features, all_nn );
			}

			#endregion

			#region Select the images to be connected

			// Node keys are used directly as matrix indices, so the matrix is sized by the largest
			// key plus one.
			var c = Nodes.Max( v => v.Key ) + 1;
			var per_image = new Int32[c,c];

			foreach ( var p in all_nn ) {
				var vf = p.Key;
				var f1 = features[vf];
				foreach ( var n in p.Value ) {
					var vn = n.Feature;
					var i1 = f1.IndexNode;
					var i2 = vn.IndexNode;
					// Both cells are incremented so the matrix stays symmetric and sums matches
					// found from either image.
					per_image[i1,i2] += 1;
					per_image[i2,i1] += 1;
				}
			}

			var queue = new PriorityQueue<Int32,KeyValuePair<ushort,ushort>>( runData.ImageMatchingLimit );
			var selected_images = new HashSet< uint >();

			for ( var i1 = (ushort) 0; i1<c; ++i1 ) {
				if ( !Features.ContainsKey( i1 ) ) {continue;}

				queue.Clear();

				for ( var i2 = (ushort) 0; i2<c; ++i2 ) {
					if ( i1==i2 || !Features.ContainsKey( i2 ) ) {continue;}
					// Counts are negated as keys, so pairs sharing more matches get lower keys;
					// the queue is cleared per image.
					queue.Enqueue( -per_image[i1,i2], new KeyValuePair<ushort,ushort>(i1,i2) );
				}

				foreach ( var m in queue ) {
					// Ordering the pair smallest-first makes (3,5) and (5,3) the same combined
					// key, so the set deduplicates them.
					var a = Math.Min( m.Key, m.Value );
					var b = Math.Max( m.Key, m.Value );
					var combined = Mosaic.CombineIndices( a, b );
					selected_images.Add( combined );
				}
			}

			#endregion

			#region Calculate transform for each pair of images

			// `nn2` maps each combined pair to a dictionary from a feature position in the first
			// image to its two nearest neighbours in the second; `all_nn2` flattens all of these
			// for the filter.
			var nn2 = new Dictionary<uint, Dictionary<Int32, NearNeighbor[]>>();
			var all_nn2 = new List<NearNeighbor[]>();
			// One search index per second image, built lazily under the lock so each image is
			// indexed once and reused by every pair that shares it.
			var nn_cache = new Dictionary<Int32, NearNeighborSearch>( Nodes.Count );

			progress = 200; progress_span = 1000;
			done_count = 0; all_count = selected_images.Count;

			Action<uint> find_close_matches = delegate( UInt32 index )
			{
				UInt16 i1, i2;
				Mosaic.SplitIndices( index, out i1, out i2 );

				var fe1 = Features[i1];
				var fe2 = Features[i2];

				// Only the second image's feature count is checked; pairs whose second image has
				// two or fewer features are skipped.
				if ( fe2.Count<=2 ) {return;}

				NearNeighborSearch search;

				lock (syncRoot) {
					if ( !nn_cache.TryGetValue( i2, out search ) ) {
						search = NearNeighborSearch.FromType( runData.NearNeighborSearchType, runData.NearNeighborSearchData );
						search.Initialize( fe2 );
						nn_cache.Add( i2, search );
					}
				}

				Int32 c2;
				var d2 = new Dictionary<Int32, NearNeighbor[]>( fe1.Count );
				for ( c2=0; c2<fe1.Count; ++c2 ) {
					var f = fe1[c2];
					var n = search.Search( f, 2 );
					// Features that did not get two neighbours are left out of the pair's matches.
					if ( n.Length!=2 ) {continue;}
					d2.Add( c2, n );
				}

				if ( d2.Count!=0 ) {
					lock (syncRoot) {
						nn2.Add( index, d2 );
						all_nn2.AddRange( d2.Values );
					}
				}

				// Maps this phase onto 200–900.
				lock (syncRootProgress) {++done_count;progress = 200 + done_count*700/all_count; UpdateStatus( progress, progress_span, "", "" );}
			};

			if ( ProcessingOptions.IsParallel ) {
				var job = new AggregateJob( selected_images.Select( i2 => new KeyValuePair<Job,Object>( new ParametrizedActionJob<UInt32>(find_close_matches), i2) ).ToList() );
				job.CheckStopEvent += OnJobCheckStop;
				var si = job.Start( null );
				job.CheckStopEvent -= OnJobCheckStop;
				job.Dispose();
				if ( si.Status!=JobStatus.Success ) {UpdateStatus( si, false ); Edges = new Dictionary<Int32,Dictionary<Int32,MosaicGraphEdge>>(); return;}
			} else {
				foreach ( var i2 in selected_images ) {
					find_close_matches( i2 );
					if ( CheckStop() ) {Edges = new Dictionary<Int32,Dictionary<Int32,MosaicGraphEdge>>(); return;}
				}
			}

			if ( nn2.Count==0 ) {Edges = new Dictionary<Int32,Dictionary<Int32,MosaicGraphEdge>>(); return;}

			#endregion

			#region Filter correspondences

			var temp_c = new Dictionary<uint, List<Correspondence>>(nn2.Count);

			if ( runData.FilterCorrespondences ) {
				var filter = new CorrespondenceFilter( all_nn2 ){Data=runData.CorrespondenceFilterData};
				// The filter is built from the matches of all pairs but is applied to each pair's
				// dictionary separately, replacing it.
				nn2 = nn2.ToDictionary( a => a.Key, a => filter.FilterCorrespondences( Nodes, features, a.Value ) );
			}

			foreach ( var index_dict in nn2 ) {
				var index = index_dict.Key;
				var dict = index_dict.Value;
				// Pairs left with no matches after filtering get no correspondences and no edge.
				if ( dict.Count==0 ) {continue;}
				var list = new List<Correspondence>(dict.Count);
				foreach ( var fn in dict ) {
					var a = fn.Key;
					// Pairs the feature's position in the first image with the index of its
					// closest neighbour, the first of the two found.
					var b = fn.Value[0].Feature.IndexFeature;
					list.Add( new Correspondence(a,b) );
				}
				temp_c.Add( index, list );
			}

			var all_edges = new Dictionary<Int32, Dictionary<Int32, MosaicGraphEdge>>();

			progress = 900; progress_span = 1000;
			done_count = 0; all_count = temp_c.Count;

			#endregion

			#region Determine the shifts and rotations

			// Only pairs whose transform estimation succeeds get an edge. Edges are stored as
			// `all_edges[i1][i2]`, where `i1` is the smaller index, and because the pair keys are
			// unique, `dict.Add` never meets a duplicate.
			Action<KeyValuePair<UInt32,List<Correspondence>>> create_edges = delegate( KeyValuePair<UInt32,List<Correspondence>> indexMatch )
			{
				var index = indexMatch.Key;
				var matches = indexMatch.Value;

				UInt16 i1, i2;
				Mosaic.SplitIndices( index, out i1, out i2 );

				Transform t_out;
				LensModel lens_out;
				List<Correspondence> filtered_matches;
				if ( EstimateTransform(data, i1, i2, matches, out t_out, out lens_out, out filtered_matches) ) {
					var edge = new MosaicGraphEdge( i1, i2, filtered_matches, t_out, lens_out );

					Dictionary<Int32,MosaicGraphEdge> dict;
					lock (syncRoot) {
						if ( all_edges.TryGetValue( i1, out dict ) ) {
							dict.Add( i2, edge );
						} else {
							dict = new Dictionary<Int32,MosaicGraphEdge>();
							dict.Add( i2, edge );
							all_edges.Add( i1, dict );
						}
					}

					// Draws matches before and after estimation filtering for comparison.
					if ( DebugUtils.GetLevel( typeof(Recognizer) )==DebugLevel.IntermediateData ) {
						DebugDrawCorrespondences( PictureProvider, Nodes[i1], Nodes[i2], Features[i1], Features[i2], matches, "before_filter" );
						DebugDrawCorrespondences( PictureProvider, Nodes[i1], Nodes[i2], Features[i1], Features[i2], filtered_matches, "after_filter" );
					}
				}

				lock (syncRootProgress) {++done_count;progress = 900 + done_count*100/all_count; UpdateStatus( progress, progress_span, "", "" );} // 900-1000
			};

			if ( ProcessingOptions.IsParallel ) {
				var job = new AggregateJob( temp_c.Select( m => new KeyValuePair<Job,Object>( new ParametrizedActionJob<KeyValuePair<UInt32,List<Correspondence>>>(create_edges), m) ).ToList() );
				job.CheckStopEvent += OnJobCheckStop;
				var si = job.Start( null );
				job.CheckStopEvent -= OnJobCheckStop;
				job.Dispose();
				if ( si.Status!=JobStatus.Success ) {UpdateStatus( si, false ); Edges = new Dictionary<Int32,Dictionary<Int32,MosaicGraphEdge>>(); return;}
			} else {
				foreach ( var m in temp_c ) {
					create_edges( m );
					if ( CheckStop() ) {Edges = new Dictionary<Int32,Dictionary<Int32,MosaicGraphEdge>>(); return;}
				}
			}

			#endregion

			#region Optional: debug draw edges

			if ( DebugUtils.GetLevel( typeof(Recognizer) )>=DebugLevel.GeometricData ) {
				DebugDrawEdges( PictureProvider, Nodes, Features, all_edges );
			}

			#endregion

			// Edges are published only after every phase has completed.
			Edges = all_edges;
		}

		/// <summary>
		/// Bridges the job's stop check to the recognizer's own stop flag so running jobs can be
		/// cancelled.
		/// </summary>
		private Boolean OnJobCheckStop( Job job, JobStatusInfo status )
		{
			return CheckStop();
		}

		/// <summary>
		/// Writes one PNG per node. Each shows the whole image grid with lines from that node's
		/// features to their recorded neighbours; points are scaled by the debug scaling and offset
		/// by each image's grid position.
		/// </summary>
		private static void DebugDrawFeatures( PictureProvider provider, Dictionary<Int32,MosaicGraphNode> nodes, IList<Feature> features, IDictionary<Int32,NearNeighbor[]> nn )
		{
			var g = new GridImagePainter( provider, nodes.Values.ToDictionary( node => node.Index, node => node.PictureSize ), DebugUtils.ImageScaling );
			var size = g.CanvasSize;

			var bmp = new System.Drawing.Bitmap( size.Width, size.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb );
			var gfx = System.Drawing.Graphics.FromImage( bmp );
			gfx.SmoothingMode = SmoothingMode.HighQuality;
			var pen = new System.Drawing.Pen( System.Drawing.Color.FromArgb( 64, System.Drawing.Color.Blue ) );

			foreach ( var index in nodes.Keys ) {
				// The canvas is cleared for each node, so every file holds only that node's lines.
				gfx.Clear( System.Drawing.Color.Black );
				g.Draw( gfx );

				foreach ( var justPair in nn ) {
					var vf = justPair.Key;
					var nns = justPair.Value;
					var f = features[vf];
					if ( f.IndexNode!=index ) {continue;}
					foreach ( var n in nns ) {
						var v2 = n.Feature;
						var i2 = v2.IndexNode;
						var p1 = f.Location;
						var p2 = v2.Location;
						p1 = new Point( p1.X*DebugUtils.ImageScaling, p1.Y*DebugUtils.ImageScaling, 1d );
						p2 = new Point( p2.X*DebugUtils.ImageScaling, p2.Y*DebugUtils.ImageScaling, 1d );
						Int32 x1, y1, x2, y2;
						g.GetImageLocation( index, out x1, out y1 );
						g.GetImageLocation( i2, out x2, out y2 );
						gfx.DrawLine( pen, x1+(float)p1.X, y1+(float)p1.Y, x2+(float)p2.X, y2+(float)p2.Y );
					}
				}

				bmp.Save( DebugUtils.Path + "lines_" + index + ".png", System.Drawing.Imaging.ImageFormat.Png );
			}

			pen.Dispose();
			gfx.Dispose();
			bmp.Dispose();
		}
	}
}
