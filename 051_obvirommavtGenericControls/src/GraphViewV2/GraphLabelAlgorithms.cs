/*
 * Picks axis labels for a numeric data range by searching candidates and pruning the search.
 * extended walks step multipliers j, nice numbers from Q, label counts k, powers of ten z and
 * start offsets, and scores each candidate as a weighted sum of simplicity, coverage, density and
 * legibility. Before each deeper loop it builds an upper bound from the Max helpers; once even
 * that bound falls below the best score found, the loop stops. The winning range, step and score
 * come back as a GraphLabelScheme.
 */
using System;
using System.Collections.Generic;
using System.Windows;


namespace obviro.mm.avt.GenericControls.GraphViewV2
{
    class GraphLabelAlgorithms
    {
        double m_fontSize = 10;
        public double FontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        /// <summary>
        /// Result of extended: first label, last label, spacing and weighted score; all zero when
        /// nothing was chosen, as for a zero data span.
        /// </summary>
        public struct GraphLabelScheme
        {
            public double labelMin;
            public double labelMax;
            public double labelStep;
            public double score;
        }

        /// <summary>
        /// Selects the value range and weight FormatLegibility rewards; DECIMAL carries weight 0,
        /// so it adds nothing per label.
        /// </summary>
        public enum NUMBER_FORMAT 
        {
            DECIMAL = 0x00,
            K       = 0x01,
            M       = 0x02
        }

        /// <summary>
        /// Q lists the nice step numbers, and an entry's list index enters Simplicity, so earlier
        /// entries score higher. weights must have four entries ordered simplicity, coverage,
        /// density, legibility, or ComputeScore returns 0.
        /// </summary>
        public GraphLabelScheme extended(double dmin, double dmax, 
                                         int labelCount, bool loose = false, 
                                         List<double> Q = null, 
                                         List<double> weights = null, 
                                         NUMBER_FORMAT nFormat = NUMBER_FORMAT.DECIMAL)
        {
            GraphLabelScheme bestLabel = new GraphLabelScheme();
            if (weights == null) weights = new List<double> { 0.25, 0.20, 0.50, 0.05 };
            if (Q == null) Q = new List<double>{ 1, 5, 2, 2.5, 4, 3 };

            // Holds upper bounds for all four components, not just simplicity; the k and z loops
            // put their entry back to 1 on exit so outer loops see the loosest bound again.
            List<double> simplicityMaxVector = new List<double>(){1, 1, 1, 1}; // simplicity max, coverage max, density max, legibility max
            List<double> tempVector          = new List<double>(){1, 1, 1, 1}; // simplicity, coverage, density, legibility
           
            // Any candidate scoring above -2 replaces the initial best; each later one must beat
            // the best so far.
            double minScore = -2; // currently best score
            double scoreMax = 0; // best possible score using currently established candidate
            double span     = dmax - dmin;
            if (span == 0) return bestLabel;
            double k_step; // k: packing factor; (k + 1) = number of labels
            double Qi;

            // j has no fixed end; setting j to int.MaxValue - 1 below lets the loop's own j++
            // reach int.MaxValue and end it.
            for (int j = 1; j < Int32.MaxValue; j++)
            {
                foreach (double Qindex in Q)
                {
                    Qi = Qindex;

                    // simplicity max is a constant within q and j
                    simplicityMaxVector[0] = SimplicityMax(Q.IndexOf(Qi), j, Q);
                    scoreMax = ComputeScore(simplicityMaxVector, weights);
                    // Later Q entries and larger j both lower this bound, so once it loses,
                    // neither can win.
                    if (scoreMax < minScore)
                    {
                        j = int.MaxValue - 1;
                        break;
                    }

                    /* k: lowerbound of packing factors
                     * we are looking for solutions where we can fit the specified number of labels into
                     * the span with labelCount = (k + 1)
                     */
                    for (int k = 2; k < Int32.MaxValue; k++)
                    {
                        // DensityMax is 1 while k < labelCount and drops by 1/(labelCount - 1) per
                        // extra label after that, so larger k only lose more.
                        simplicityMaxVector[2] = DensityMax(k, labelCount);
                        scoreMax = ComputeScore(simplicityMaxVector, weights);
                        if (scoreMax < minScore)
                        {
                            simplicityMaxVector[2] = 1;
                            break;
                        }

                        // Smallest step that fits the span. Example: span 100, k 2, j 1, Qi 1
                        // gives 33.3, log10 about 1.52, so z starts at 2 and labelstep is 100.
                        k_step = span / (k + 1) / j / Qi;
                        for (double z = Math.Ceiling(Math.Log10(k_step)); z < Double.MaxValue; z++)
                        {
                            double labelstep = Qi * j * Math.Pow(10, z);

                            // A wider run with growing z drives CoverageMax down, which is what
                            // ends the z loop.
                            simplicityMaxVector[1] = CoverageMax(dmin, dmax, labelstep * (k - 1));
                            scoreMax = ComputeScore(simplicityMaxVector, weights);
                            if (scoreMax < minScore)
                            {
                                simplicityMaxVector[1] = 1;
                                break;
                            }

                            // Start bounds keep the last label at or above floor(dmax / labelstep)
                            // * labelstep and the first at or below ceil(dmin / labelstep) *
                            // labelstep. In the example both bounds are 0, so only start 0 is
                            // tried.
                            double label_min = Math.Floor(dmax / labelstep) * j - (k - 1) * j;
                            double label_max = Math.Ceiling(dmin / labelstep) * j;
                            if (label_min > label_max) continue;

                            for (double start = label_min; start <= label_max; start++)
                            {
                                // increment through all the possible starting points for labels
                                // stepsize backs out to q * 10^z by multiplying by m and dividing by j

                                double labelMin  = start * (labelstep / j);
                                // labelMax sits k - 1 steps above labelMin, so the run holds k
                                // labels; the example gives 0 to 100 with step 100.
                                double labelMax  = labelMin + labelstep * (k - 1);
                                double labelStep = labelstep;

                                // IndexOf returns the first match, so a value listed twice in Q is
                                // scored at its first position.
                                tempVector[0] = Simplicity(Q.IndexOf(Qi), j, Q, labelMin, labelMax, labelStep);
                                tempVector[1] = Coverage(dmin, dmax, labelMin, labelMax);
                                tempVector[3] = Legibility(k, labelMin, labelMax, labelStep, nFormat);
                                tempVector[2] = Density(k, labelCount, dmin, dmax, labelMin, labelMax);

                                // The score comes from tempVector, which is then reset to all
                                // ones.
                                double scoreTemp = ComputeScore(tempVector, weights);
                                FillVector(1, ref tempVector);
                                // In loose mode only a labeling that encloses the whole data range
                                // may replace the best, and only with a better score.
                                if (scoreTemp > minScore && (!loose || (labelMin <= dmin && labelMax >= dmax)))
                                {
                                    minScore = scoreTemp;
                                    bestLabel.labelMax  = labelMax;
                                    bestLabel.labelMin  = labelMin;
                                    bestLabel.labelStep = labelStep;
                                    bestLabel.score     = scoreTemp;
                                }
                            }
                        }
                    }
                }
            }

            return bestLabel;
        }

        private void FillVector(double n, ref List<double> vector)
        {
            if (vector != null)
            {
                for (int i = 0; i < vector.Count; i++)
                {
                    vector[i] = n;
                }
            }
        }

        /// <summary>
        /// Weighted sum of the component scores; mismatched lengths give 0 rather than an
        /// exception.
        /// </summary>
        private double ComputeScore(List<double> scores, List<double> weights)
        {
            if (scores.Count != weights.Count)
                return 0;

            double score = 0;
            for (int j = 0; j < scores.Count; j++)
            {
                score += scores[j] * weights[j];
            }

            return score;
        }

        /// <summary>
        /// v adds 1 when zero lies within the labels. qIndex is 0-based, so with the default
        /// six-entry Q, Qi 1 at index 0, j 1 and zero included, the result is 1 + 0.2 - 1 + 1 =
        /// 1.2.
        /// </summary>
        private double Simplicity(int qIndex, int j, List<double> Q, double labelMin, double labelMax, double labelstep)
        {
            double v = (labelMin <= 0 && 0 <= labelMax) ? 1 : 0;
            // The qIndex and counts are ints, so (qIndex - 1) / (Q.Count - 1) is taken in
            // double to keep the fraction.
            return 1 - (double)(qIndex - 1) / (Q.Count - 1) - j + v;
        }

        /// <summary>
        /// Same formula with the zero bonus assumed, the highest Simplicity can reach for this q
        /// and j.
        /// </summary>
        private double SimplicityMax(int qIndex, int j, List<double> Q)
        {
            double v = 1;
            return 1 - (double)(qIndex - 1) / (Q.Count - 1) - j + v;
        }

        /// <summary>
        /// 1 when the labels end exactly at the data ends, falling with the squared misses measured
        /// against a tenth of the data span. Example: data 0 to 100, labels -10 to 110 give
        /// distance2 200, range_dist2 100, score 0.
        /// </summary>
        private double Coverage(double dmin, double dmax, double labelMin, double labelMax)
        {
            double span_data  = dmax - dmin;

            // squared distance of actual labeling
            double distance2   = Math.Pow(dmax - labelMax, 2) + Math.Pow(dmin - labelMin, 2);
            double range_dist2 = Math.Pow(0.1 * span_data, 2);
            return 1 - 0.5 * (distance2 / range_dist2);
        }

        /// <summary>
        /// Max of the coverage score given a specific span
        /// </summary>
        private double CoverageMax(double dmin, double dmax, double span)
        {
            double span_data = dmax - dmin;

            // A run wider than the data does best when centred, leaving half the excess at each
            // end; otherwise the bound stays at 1.
            if (span > span_data)
            {
                // squared distance
                double distance2 = 2 * Math.Pow((span - span_data)/2, 2);
                double range_dist2 = Math.Pow(0.1 * span_data, 2);
                return 1 - 0.5 * (distance2 / range_dist2);
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// 1 when label density matches the target density over the union of data and label ranges,
        /// lower as either exceeds the other. Example: k 3 over 0 to 100 gives 0.02, labelCount 5
        /// gives 0.04, ratio 2, score 0.
        /// </summary>
        private double Density(int k, int labelCount, double dmin, double dmax, double labelMin, double labelMax)
        {
            double cluster_density = (k - 1) / (labelMax - labelMin);
            double data_density   = (labelCount - 1) / (Math.Max(dmax, labelMax) - Math.Min(dmin, labelMin));
            return 2 - Math.Max((cluster_density / data_density), (data_density / cluster_density));
        }

        private double DensityMax(int k, int labelCount)
        {
            // The ratio (k - 1) / (labelCount - 1) is taken in double; a labelCount of 1
            // gives an infinite ratio when k > 1.
            return (k >= labelCount) ? 2 - (double)(k - 1) / (labelCount - 1) : 1;
        }

        private double Legibility(int k, double labelMin, double labelMax, double labelStep, NUMBER_FORMAT nFormat = NUMBER_FORMAT.DECIMAL)
        {
            return (FormatScore(labelMin, labelMax, labelStep, nFormat)
                    + FontSizeScore()
                    + OverlapScore(k)
                    + OrientationScore()
                    ) / 4.0;
        }

        /// <summary>
        /// Gives FormatWeight when n lies in the format's half-open range, else 0; K and M pay 0.75
        /// for values in [1e3, 1e6) and [1e6, 1e9).
        /// </summary>
        private double FormatLegibility(NUMBER_FORMAT nFormat, double n)
        {
            double FormatWeight = 0;
            double isVisible = 0;
            double range_min = 0;
            double range_max = 0;

            switch (nFormat)
            {
                case NUMBER_FORMAT.DECIMAL:
                    range_min = Math.Pow(10, -4);
                    range_max = Math.Pow(10, 6);
                    isVisible = (range_min <= n && n < range_max) ? 1 : 0;
                    break;

                case NUMBER_FORMAT.K:
                    FormatWeight = 0.75;
                    range_min = Math.Pow(10, 3);
                    range_max = Math.Pow(10, 6);                    
                    isVisible = (range_min <= n && n < range_max) ? 1 : 0;
                    break;

                case NUMBER_FORMAT.M:
                    FormatWeight = 0.75;
                    range_min = Math.Pow(10, 6);
                    range_max = Math.Pow(10, 9);
                    isVisible = (range_min <= n && n < range_max) ? 1 : 0;
                    break;

                default:
                    break;
            }

            return isVisible * FormatWeight;
        }

        /// <summary>
        /// Sums rather than averages over the labels, so several in-range labels push it past 1;
        /// for DECIMAL the sum is 0 and the result 0.1.
        /// </summary>
        private double FormatScore(double labelMin, double labelMax, double labelStep, NUMBER_FORMAT nFormat)
        {
            double score = 0;

            for(double n = labelMin; n <= labelMax; n+=labelStep)
            {
                score += FormatLegibility(nFormat, n);
            }

            return 0.9 * score + 0.1;
        }

        private double FontSizeScore()
        {
            return 1;
        }

        /// <summary>
        /// Score for number of labels that overlap
        /// </summary>
        private double OverlapScore(int k)
        {
            double fontSize = 18;

            // Distance(k, k + 1) is 1 for every k, so the middle branch gives 2 - 18 = -16, and
            // DECIMAL legibility comes to (0.1 + 1 - 16 + 1) / 4 = -3.475.
            if (Distance(k, (k + 1)) >= fontSize)
            {
                return 1;
            }
            else if ((0 < Distance(k, (k + 1))) && (Distance(k, (k + 1)) < fontSize))
            {
                return 2 - fontSize / Distance(k, (k + 1));
            }
            else
            {
                return Double.MinValue;
            }
        }

        private double OrientationScore()
        {
            return 1;
        }

        private double Distance(double x1, double x2)
        {
            return Math.Sqrt(Math.Pow(x1 - x2, 2));
        }
    }
}
